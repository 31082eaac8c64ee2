namespace AstrologicalChartsFree
{
	public enum Planet
	{
		/// <summary>
		/// Earth is -1 so Sun starts at 0; later members count up implicitly, so inserting or
		/// reordering any name shifts every following value.
		/// </summary>
		Earth=-1,Sun=0,Moon,Mercury,Venus,Mars,Jupiter,Saturn,Uranus,Neptune,Pluto,
		Cerera,Pallada,Junona,Vesta,Hiron,Fall,Lilit,NodeUpTrue,NodeDownTrue,Selena,WhiteMoon,Kupidon,Gades,Zevs,Kronos,
		Apollon,Admetos,Vulkan,Poseidon,Prozerpina,NodeUpMidle,NodeDownMidle,Priap,Razi,Haurang,Vanand,Vakshia,Rapitvina,Druge,Tishtar,Aza,
		Irida,Makemake,Haumea,Sedna,Hygea,Eros,Psyche,Sappho,Ness,Asbol,Chariklo,
		LilitInt,SelenaInt,
		GrebFortuna,
		GrebCross,
		GrebSocroven,
		GrebStone,
		GrebHappy,
		GrebLove,
		GrebIllness,
		GrebHealth,
		GrebChildren,
		GrebMoney,
		GrebDeath,
		GrebCherva,
	}
}
