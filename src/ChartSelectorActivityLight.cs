using Android.App;
using Android.Content.PM;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Light-themed chart selector. It handles rotation itself, so the activity is not recreated.
    /// </summary>
    [Activity(Theme = "@android:style/Theme.Holo.Light",
                ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ChartSelectorActivityLight : ChartSelectorActivity
    {
    }
}
