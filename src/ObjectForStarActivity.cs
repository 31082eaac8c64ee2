using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Second step of a star's own interpretation: after the star (SelectedInstance), the object it
    /// touches; the note is keyed "star.object".
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class ObjectForStarActivity : InterpSelectActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            listInst = SkyInstance.ListAllInst.Where(p => p.IsUse0).Select(s => new IdTitleInst(s, false, null)).ToList();
            listInst.Add(new IdTitleInst(asc, asc, false));
            listInst.Add(new IdTitleInst(mc, mc, false));
            SetAdapter();

            lv.ItemClick += (sender, e) =>
            {
                var ins = listInst[e.Position];
                IdInterp = SelectedInstance.Id + dot + ins.Id;
                TitleInterp = SelectedInstance.Title + dash + ins.Title;
                StartActivity(typeof(MyInterpretationSaveActivity));
            };
        }
    }
}
