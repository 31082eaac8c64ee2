namespace AstrologicalChartsFree
{
/// <summary>
/// Signs run 0 to 11 in zodiac order; No is -1 outside that range.
/// </summary>
public enum Zod{Ari=0,Tau,Gem,Cnc,Leo,Vir,Lib,Sco,Sgr,Cap,Aqr,Psc,
No=-1}
}
