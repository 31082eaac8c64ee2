namespace AstrologicalChartsFree;
using Android.Net;
using Android.Graphics;
using Android.Views;
using Android.App;
using Android.OS;
using Android.Content.PM;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ViewModel for table of bindhu dialog
/// </summary>
public class BindhuViewModel {
    /// <summary>
    /// One list per zodiac sign, each holding 30 cells, one for each whole degree of that sign.
    /// </summary>
    public List<BindhuCell> List1 => list1;
    public List<BindhuCell> List2 => list2;
    public List<BindhuCell> List3 => list3;
    public List<BindhuCell> List4 => list4;
    public List<BindhuCell> List5 => list5;
    public List<BindhuCell> List6 => list6;
    public List<BindhuCell> List7 => list7;
    public List<BindhuCell> List8 => list8;
    public List<BindhuCell> List9 => list9;
    public List<BindhuCell> List10 => list10;
    public List<BindhuCell> List11 => list11;
    public List<BindhuCell> List12 => list12;

    /// <summary>
    /// These are shared statics, so building a new view model wipes the data of any earlier
    /// instance. Sizes[i] must be filled in sign order for BindhuCell.Size to index it.
    /// </summary>
    public static List<int> Sizes = [];

    public static Dictionary<Zodiac, List<BindhuCell>> DictList => dictList;

    private static Dictionary<Zodiac, List<BindhuCell>> dictList = [];
    private readonly List<BindhuCell> list1 = [];
    private readonly List<BindhuCell> list2 = [];
    private readonly List<BindhuCell> list3 = [];
    private readonly List<BindhuCell> list4 = [];
    private readonly List<BindhuCell> list5 = [];
    private readonly List<BindhuCell> list6 = [];
    private readonly List<BindhuCell> list7 = [];
    private readonly List<BindhuCell> list8 = [];
    private readonly List<BindhuCell> list9 = [];
    private readonly List<BindhuCell> list10 = [];
    private readonly List<BindhuCell> list11 = [];
    private readonly List<BindhuCell> list12 = [];

    public BindhuViewModel() {
        Sizes.Clear();
        // Without this clear, DictList.Add would throw on a second construction because of
        // duplicate sign keys.
        dictList.Clear();

        // Houses may be null; FillData then skips house cusps.
        var skyObj = SkyInstanceNameValue.ListInstanceFullUse;
        var homes = StaticAstroData.Hb.GetHouseNameAngle;
        var asps = Aspect.ListAspectBindhu;

        FillData(list1, 0, skyObj, homes, asps);
        FillData(list2, 1, skyObj, homes, asps);
        FillData(list3, 2, skyObj, homes, asps);
        FillData(list4, 3, skyObj, homes, asps);
        FillData(list5, 4, skyObj, homes, asps);
        FillData(list6, 5, skyObj, homes, asps);
        FillData(list7, 6, skyObj, homes, asps);
        FillData(list8, 7, skyObj, homes, asps);
        FillData(list9, 8, skyObj, homes, asps);
        FillData(list10, 9, skyObj, homes, asps);
        FillData(list11, 10, skyObj, homes, asps);
        FillData(list12, 11, skyObj, homes, asps);
    }

    /// <summary>
    /// Fill s list table data
    /// </summary>
    /// <param name="list">Cell list</param>
    /// <param name="z">Index of zodiac sign</param>
    /// <param name="skyObj">Objects for which the aspect of bindu is drawn</param>
    /// <param name="homes">Houses for which the aspect of bindu is drawn</param>
    /// <param name="asps">Aspects that participating in the drawing bindu</param>
    public void FillData(List<BindhuCell> list, int z, IEnumerable<SkyInstanceNameValue> skyObj, Dictionary<HouseSetting, double> homes, IEnumerable<Aspect> asps) {

        // Sign z covers absolute degrees z*30 to z*30+29. For example, z = 3 covers 90 to 119.
        int start = z * 30;


        for (int j = 0; j < 30; j++) {
            var cell = new BindhuCell(z);
            int angle = start + j;
            // A cell gets one line per aspect and per planet or cusp that the aspect reaches at
            // this degree. Duplicates are kept.
            foreach (var asp in asps) {
                foreach (var sky in skyObj) {
                    if (asp.IsAspectingBindhu(sky.Value, angle)) {
                        cell.BindhuLines.Add(new BindhuLine(asp, sky));
                    }
                }
                if (homes != null) {
                    foreach (var home in homes) {
                        if (asp.IsAspectingBindhu(home.Value, angle)) {
                            cell.BindhuLines.Add(new BindhuLine(asp, home.Key));
                        }
                    }
                }

            }
            list.Add(cell);
        }

        // The row height for a sign is the largest line count among its 30 cells. It is raised to
        // 1 when empty so a sign with no aspects still takes one row.
        int size = list.Max(b => b.BindhuLines.Count);

        if (size == 0)
            size++;

        Sizes.Add(size);
        DictList.Add(Zodiac.zodiacs[z], list);
    }
}

/// <summary>
/// Class for one cell
/// </summary>
public class BindhuCell {
    int i;
    private readonly List<BindhuLine> bindhuLines = [];

    public BindhuCell(int n) {
        i = n;
    }

    public List<BindhuLine> BindhuLines => bindhuLines;
    /// <summary>
    /// Valid only after the view model has filled Sizes up to this sign index.
    /// </summary>
    public int Size => BindhuViewModel.Sizes[i];
}

/// <summary>
/// Class for keep data fort one row
/// </summary>
public class BindhuLine {
    Aspect aspect;
    public BindhuLine(Aspect asp, SkyInstanceNameValue inst) {
        aspect = asp;
        PlanetRes = inst.Instance.GetBitmap();
    }
    public BindhuLine(Aspect asp, HouseSetting inst) {
        aspect = asp;
        HouseName = inst.HomeNameShort;
    }

    /// <summary>
    /// The bitmap is fetched on every read rather than stored.
    /// </summary>
    public Bitmap AspectRes => aspect.GetBitmap();
    public Bitmap PlanetRes { get; private set; }

    public string HouseName { get; private set; }
}

/// <summary>
/// Start activity for tablebindhu
/// </summary>
[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
public class TableBindhuActivity : ThemeActivity {
    /// <summary>
    /// Constructed as a field initializer, so the static Sizes are filled before OnStart reads
    /// them.
    /// </summary>
    private BindhuViewModel vm = new BindhuViewModel();

    protected override void OnCreate(Bundle savedInstanceState) {
        base.OnCreate(savedInstanceState);

        // AddFlags and SetFlags both set the same fullscreen flag.
        Window.AddFlags(WindowManagerFlags.Fullscreen);
        Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
    }

    protected override void OnStart() {
        base.OnStart();
        SetContentView(Resource.Layout.TableBindhuLayout);
        // One unit is a cell edge plus line thickness. The width is 62 units, presumably 30
        // degrees plus 30 more and two extra, so it follows the view's layout.
        float size = StaticAstroData.Size + StaticAstroData.Thickness;

        float width = 62 * size;
        // The height is 2 header units plus the summed per-sign rows. For example, all twelve
        // signs at size 1 give 14 units.
        float height = 2 * size + size * BindhuViewModel.Sizes.Sum();
        var tbv = FindViewById<TableBindhuView>(Resource.Id.TableBindhuView);
        tbv.SetMinimumWidth((int)(width + 2 * StaticAstroData.Thickness));
        tbv.SetMinimumHeight((int)(height + 2 * StaticAstroData.Thickness));
    }

}
