namespace AstrologicalChartsFree
{
	/// <summary>
	/// Values rise with involvement, so each level includes the ones below it.
	/// </summary>
	public enum UsingType{NoUse=0,UseButNoAsp=1,UseAndCalcAsp=2,UseAndDrawAsp=3}
}
