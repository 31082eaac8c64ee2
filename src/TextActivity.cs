using Android.App;
using Android.OS;
using Android.Widget;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Shows the interpretation report that SelectInterpDialog builds into Text before starting it.
    /// </summary>
    [Activity]
    public class TextActivity : MyActivityText
    {
        public static string Text { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var tv = new TextView(this);
            tv.Text = Text;
            var scroll = new ScrollView(this);
            scroll.AddView(tv);
            SetContentView(scroll);
        }
    }
}
