/*
 * An Android activity that lists interpretation texts for one chart object. The caller sets the
 * static ListIdTitle, SelectedObject and optionally ListObjects before starting it. OnCreate and
 * ShowNewInterp build the list the same way: LoadData fetches texts and user notes for each id,
 * then LoadMainInterp adds a generated planet-in-sign entry or LoadAspInfo adds an aspect heading
 * at the top, and the result goes to an InterpretationAdapter. Menu items step through ListObjects
 * with wraparound or copy the selected entry, and any other item goes back. OnBackPressed clears
 * the static state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SQLite;

namespace AstrologicalChartsFree
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class InterpretationsActivity : ThemeTextActBarActivity
    {
        private static string sp = " ";
        private static string dash = " - ";
        /// <summary>
        /// Static, so the dual-chart note is shown once per process rather than once per activity
        /// instance; recreating the activity does not reset it.
        /// </summary>
        private static bool showNote;

        /// <summary>
        /// Ids and titles to interpret for SelectedObject. When null at creation, the list view
        /// gets no adapter and stays empty.
        /// </summary>
        public static List<IdTitle> ListIdTitle { get; set; }

        /// <summary>
        /// When non-null, enables next/back navigation and makes OnCreateOptionsMenu inflate the
        /// navigation menu instead of the copy-only one.
        /// </summary>
        public static List<IGetIdsList> ListObjects { get; set; }

        public static IGetIdsList SelectedObject { get; set; }

        ListView lv;

        /// <summary>
        /// Set by an item click and cleared when another object is shown, because the adapter is
        /// replaced; copying requires it to be non-null.
        /// </summary>
        Interpretation selectedInterp;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            ActionBar.SetDisplayHomeAsUpEnabled(true);
            ActionBar.SetHomeButtonEnabled(true);
            ActionBar.Title = GetString(Resource.String.ActionBarInterpetations);

            lv = new ListView(this);

            SetContentView(lv);

            if (ListIdTitle != null)
            {
                var list = LoadData(ListIdTitle);
                // LoadMainInterp and LoadAspInfo both insert at position 0, so whatever they add
                // appears above the texts from LoadData.
                LoadMainInterp(SelectedObject, list);
                if (SelectedObject is RowAspectInfo)
                    LoadAspInfo(SelectedObject as RowAspectInfo, list);

                lv.Adapter = new InterpretationAdapter(this, list);
                // The handler reads lv.Adapter at click time, so it keeps working after
                // ShowNewInterp swaps in a new adapter without reattaching it.
                lv.ItemClick += (sender, e) =>
                {
                    if (lv.Adapter is InterpretationAdapter adp)
                    {
                        selectedInterp = adp[e.Position];
                        adp.SetSelection(e.Position);
                    }
                };
            }

            // IndexOf yields -1 when SelectedObject is not in the list, which leaves next/back
            // inert. It also stays -1 when ListObjects is null.
            if (ListObjects != null)
                index = ListObjects.IndexOf(SelectedObject);

            if (StaticAstroData.IsDualChart0 && !showNote)
            {
                showNote = true;
                StaticAstroData.ShowMessage(this, GetString(Resource.String.NoDualInterp), true);
            }
        }

        /// <summary>
        /// Position of SelectedObject in ListObjects; -1 means navigation is disabled.
        /// </summary>
        private int index = -1;

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_interpNext)
            {
                if (index > -1)
                {
                    // Wraps forward: with three objects, index 2 becomes 3, which resets to 0.
                    index++;
                    if (index >= ListObjects.Count)
                        index = 0;

                    ShowNewInterp();
                }
            }
            else if (item.ItemId == Resource.Id.menu_interpBack)
            {
                if (index > -1)
                {
                    // Wraps backward: index 0 becomes -1, which resets to Count - 1.
                    index--;
                    if (index == -1)
                        index = ListObjects.Count - 1;

                    ShowNewInterp();
                }
            }
            else if (item.ItemId == Resource.Id.menu_copy)
            {
                if (selectedInterp == null)
                    Toast.MakeText(this, GetString(Resource.String.interpNeedsSelect), ToastLength.Short).Show();
                else
                {
                    var clipboard = (ClipboardManager)GetSystemService(Context.ClipboardService);
                    // The clip label is the interpretation id, and the text is title, ". ",
                    // description.
                    var clip = ClipData.NewPlainText(selectedInterp.Id, selectedInterp.Title + ". " + selectedInterp.Description);
                    clipboard.PrimaryClip = clip;
                }
            }
            else
                OnBackPressed();

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Shows the object at index. If its GetIdsList returns null, the previous adapter remains
        /// on screen even though SelectedObject and ListIdTitle have changed.
        /// </summary>
        private void ShowNewInterp()
        {
            selectedInterp = null;
            SelectedObject = ListObjects[index];
            ListIdTitle = SelectedObject.GetIdsList();
            if (ListIdTitle != null)
            {
                var list = LoadData(ListIdTitle);
                LoadMainInterp(SelectedObject, list);
                if (SelectedObject is RowAspectInfo)
                    LoadAspInfo(SelectedObject as RowAspectInfo, list);

                lv.Adapter = new InterpretationAdapter(this, list);
            }
        }

        /// <summary>
        /// LoadData works in three passes. First, if any id has type 0, the whole list goes to
        /// InterpDc in one call. Otherwise each type 1 id is looked up through the transit source
        /// and each type 2 id through the synastry source, and other types are skipped. Second,
        /// matching user notes are placed at the front. Third, a placeholder is appended for every
        /// id that still has no match.
        /// </summary>
        private List<Interpretation> LoadData(List<IdTitle> list)
        {
            var res = new List<Interpretation>();
            if (list != null)
            {
                if (list.Any(l => l.InterpType == 0))
                {
                    var listInterp = StaticAstroData.InterpDc.GetInterpretations(list);
                    res.AddRange(listInterp);
                }
                else
                {
                    foreach (var item in list)
                    {
                        if (item.InterpType == 1)
                        {
                            var interp = StaticAstroData.InterpTransitDc.GetInterpretations(item);
                            if (interp != null)
                                res.AddRange(interp);
                        }
                        else if (item.InterpType == 2)
                        {
                            var interp = StaticAstroData.InterpSynastryDc.GetInterpretations(item);
                            if (interp != null)
                                res.AddRange(interp);
                        }
                    }
                }

                if (StaticAstroData.Ndc.Interpretations.Any())
                {
                    // Counts notes inserted so far, so the notes keep the order of the id list:
                    // the first match goes to 0, the next to 1, and so on.
                    int i = 0;
                    foreach (var item in list)
                    {
                        // A note matches when both its type and id equal the entry's. The lambda's
                        // i is the candidate note, not the counter.
                        var myInterp = StaticAstroData.Ndc.Interpretations.FirstOrDefault(i => i.Type == item.InterpType && i.Id == item.Id);
                        if (myInterp != null)
                        {
                            // The note's displayed title is replaced with the title from the id
                            // list.
                            myInterp.Title = item.Title;
                            res.Insert(i, myInterp);
                            i++;
                        }
                    }
                }

                // A MyInterpretation covers an id only if its Id or Tag equals the id and its Type
                // equals the id's type. Any other interpretation covers it by Id or Tag alone.
                foreach (var item in list)
                {
                    bool stop = true;
                    foreach (var intr in res)
                    {
                        if (intr is MyInterpretation)
                        {
                            if ((intr.Id == item.Id || intr.Tag == item.Id) && (intr as MyInterpretation).Type == item.InterpType)
                                stop = false;
                        }
                        else if (intr.Id == item.Id || intr.Tag == item.Id)
                            stop = false;
                    }

                    // The placeholder is a MyInterpretation carrying the id's type and the "no
                    // interpretation available" string, so a later pass would treat it as covering
                    // that id.
                    if (stop)
                        res.Add(new MyInterpretation()
                        {
                            Id = item.Id,
                            Title = item.Title,
                            Description = GetString(Resource.String.noAvaibleIntepr),
                            Type = item.InterpType
                        });

                }
            }
            return res;
        }

        /// <summary>
        /// Applies only to an ObjectDetailedInfo when at least one id has type 0 and the planet's
        /// enum value is below 10 and not Earth. The description is built in order: sign name, " -
        /// ", the "in sign" string and a space, the element word, a space, then the lowercased
        /// quality word. If the sign is missing from either dictionary, that word is left out, but
        /// the separating space is still added.
        /// </summary>
        void LoadMainInterp(IGetIdsList item, List<Interpretation> list)
        {
            var inst = item as ObjectDetailedInfo;
            if (inst != null)
            {
                if (ListIdTitle.Any(l => l.InterpType == 0) && (int)inst.Instance.Instance.PlanetEnum < 10 
                    && inst.Instance.Instance.PlanetEnum != Planet.Earth)
                {
                    Interpretation interp0 = new Interpretation();
                    interp0.Title = StaticAstroData.Oddc.GetDesciption(inst.Instance.Instance.PlanetEnum.ToString());
                    interp0.Description = inst.Zodiak.NameShow2 + dash + Resources.GetString(Resource.String.TheyAreInSign) + sp;
                    if (ElementQualiryViewModel.ElementZod.ContainsKey(inst.Zodiak.Zodiak))
                    {
                        switch (ElementQualiryViewModel.ElementZod[inst.Zodiak.Zodiak])
                        {
                            case Element.Fire:
                                interp0.Description += GetString(Resource.String.fire_h);
                                break;
                            case Element.Air:
                                interp0.Description += GetString(Resource.String.air);
                                break;
                            case Element.Water:
                                interp0.Description += GetString(Resource.String.water);
                                break;
                            case Element.Earth:
                                interp0.Description += GetString(Resource.String.earth);
                                break;
                            default:
                                break;
                        }
                    }

                    interp0.Description += sp;
                    if (ElementQualiryViewModel.QualityZod.ContainsKey(inst.Zodiak.Zodiak))
                    {
                        switch (ElementQualiryViewModel.QualityZod[inst.Zodiak.Zodiak])
                        {
                            case Quality.Cardinal:
                                interp0.Description += GetString(Resource.String.Cardinal).ToLower();
                                break;
                            case Quality.Fixed:
                                interp0.Description += GetString(Resource.String.Fixed).ToLower();
                                break;
                            case Quality.Mutable:
                                interp0.Description += GetString(Resource.String.Mutable).ToLower();
                                break;
                            default:
                                break;
                        }
                    }
                    // The zodiac-state entry is inserted first and interp0 after it, both at 0.
                    // The final order is therefore interp0, the state entry, then the LoadData
                    // results.
                    if (!string.IsNullOrEmpty(inst.ZodState.Id))
                    {
                        var interp1 = new Interpretation();
                        interp1.Title = inst.Instance.Instance.SkyInstanceName + Zodiac.Inv + Application.Context.GetString(inst.ZodState.InterpType);
                        interp1.Description = StaticAstroData.Oddc.GetDesciption(inst.ZodState.Id);
                        list.Insert(0, interp1);
                    }

                    list.Insert(0, interp0);
                }
            }
        }

        /// <summary>
        /// Builds a one-line heading from each instance present: name, sign symbol, short house
        /// name, then HouseLinkLine.Rul followed by the houses the planet rules, comma separated.
        /// For example, rulership of houses 1 and 8 adds Rul + "1,8". The separator before the
        /// second instance is " - " after rulerships and "- " otherwise, because the name part
        /// already ends with a space.
        /// </summary>
        void LoadAspInfo(RowAspectInfo item, List<Interpretation> list)
        {
            string s = string.Empty;
            if (item.Instance1 != null)
            {
                s = item.Instance1.Instance.SkyInstanceName + Cities.Space + StaticAstroData.GetZodiac(item.Instance1.Value).Symvol 
                    + Cities.Space + item.Instance1.HouseInstance.HomeNameShort + Cities.Space;
                var lordsHouseContener = GetListLordHouseConteners(item.Instance1);
                if (lordsHouseContener.Any())
                {
                    s += HouseLinkLine.Rul + ((int)lordsHouseContener.ElementAt(0).HouseInst.Home).ToString();
                    int count = lordsHouseContener.Count();
                    if (count > 1)
                        for (int i = 1; i < count; i++)
                        {
                            s += "," + ((int)lordsHouseContener.ElementAt(i).HouseInst.Home).ToString();
                        }

                    if (item.Instance2 != null)
                        s += dash;
                }
                else if (item.Instance2 != null)
                    s += "- ";
            }

            if (item.Instance2 != null)
            {
                s += item.Instance2.Instance.SkyInstanceName + Cities.Space + StaticAstroData.GetZodiac(item.Instance2.Value).Symvol + Cities.Space 
                    + item.Instance2.HouseInstance.HomeNameShort + Cities.Space;
                var lordsHouseContener = GetListLordHouseConteners(item.Instance2);
                if (lordsHouseContener.Any())
                {
                    s += HouseLinkLine.Rul + ((int)lordsHouseContener.ElementAt(0).HouseInst.Home).ToString();
                    int count = lordsHouseContener.Count();
                    if (count > 1)
                        for (int i = 1; i < count; i++)
                        {
                            s += "," + ((int)lordsHouseContener.ElementAt(i).HouseInst.Home).ToString();
                        }
                }
            }
            // With both instances null the string stays empty, and no heading is added.
            if (!string.IsNullOrEmpty(s))
            {
                var inter = new Interpretation();
                inter.Title = s;
                // The heading entry has only a title and no description.
                list.Insert(0, inter);
            }
        }

        /// <summary>
        /// Builds one container per house, from that house's cusp and the next one's. House 12
        /// pairs with the first entry, for example i = 11 takes ElementAt(0). Second-chart
        /// instances use Eph2 and Hb2. The ElementAt calls assume the dictionary holds at least 12
        /// entries in house order.
        /// </summary>
        private IEnumerable<LordHouseContener> GetListLordHouseConteners(SkyInstanceNameValue inst)
        {
            var list = new List<LordHouseContener>();
            var eph = inst.IsSecond ? StaticAstroData.Eph2 : StaticAstroData.Eph;
            var dict = (inst.IsSecond ? StaticAstroData.Hb2 : StaticAstroData.Hb).GetHouseNameAngleFull;
            for (int i = 0; i < 12; i++)
            {
                var pair1 = dict.ElementAt(i);
                var pair2 = i < 11 ? dict.ElementAt(i + 1) : dict.ElementAt(0);
                list.Add(new LordHouseContener(pair1.Key, pair1.Value, pair2.Value, eph));
            }

            // The Where is lazy, so each Any, Count and ElementAt call made by LoadAspInfo reruns
            // the filter over the 12 containers.
            return list.Where(c => c.PlanetLords.Contains(inst.Instance.PlanetEnum));
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // Clearing the statics means a later launch without fresh values shows an empty list
            // and the copy-only menu, instead of stale data.
            ListObjects = null;
            SelectedObject = null;
            ListIdTitle = null;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Chooses the copy-only menu when no navigation list is set, otherwise the menu with
            // next/back. Each has a dark variant chosen by IsDarkMode.
            if (ListObjects == null)
            {
                if (StaticAstroData.IsDarkMode)
                    MenuInflater.Inflate(Resource.Menu.copy_menu_dark, menu);
                else
                    MenuInflater.Inflate(Resource.Menu.copy_menu, menu);
            }
            else
            {
                if (StaticAstroData.IsDarkMode)
                    MenuInflater.Inflate(Resource.Menu.interp_menu_dark, menu);
                else
                    MenuInflater.Inflate(Resource.Menu.interp_menu, menu);
            }

            return base.OnCreateOptionsMenu(menu);
        }
    }
}
