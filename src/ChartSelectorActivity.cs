namespace AstrologicalChartsFree
{
    /// <summary>
    /// Phone chart-type selector (base of ChartSelectorActivityLight/Dark). It is the tablet
    /// selector: the same list, options and saving of ChartTypes and the progression settings.
    /// </summary>
    public class ChartSelectorActivity : ChartSelectorTabletActivity
    {
    }
}
