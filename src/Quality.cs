namespace AstrologicalChartsFree
{
	/// <summary>
	/// Explicit values 0 to 2 keep a fixed numeric order for stored or computed qualities.
	/// </summary>
	public enum Quality{Cardinal=0,Fixed=1,Mutable=2}
}
