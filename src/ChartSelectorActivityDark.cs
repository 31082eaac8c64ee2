using Android.App;
using Android.Content.PM;
namespace AstrologicalChartsFree
{
    /// <summary>
    /// Dark-themed chart selector; rotation does not restart the activity.
    /// </summary>
    [Activity(Theme ="@style/ThemeDark2", 
            ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ChartSelectorActivityDark : ChartSelectorActivity
    {
    }
}
