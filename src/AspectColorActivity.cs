using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Annotation;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Size and orientation changes are handled in place, so the list is not rebuilt on rotation.
    /// </summary>
    [Activity(
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class AspectColorActivity : ThemeTextActivity
    {
        ListView listAspects;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            listAspects = new ListView(this);
            SetContentView(listAspects);
            listAspects.Adapter = new AspectColorAdapter(this);

        }
    }
}
