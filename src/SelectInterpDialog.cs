using System;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Lists the interpretation sections available for the current chart and, on tap, builds the
    /// text of the chosen section and shows it in TextActivity. Each section's text is built once
    /// and cached until the filter radio buttons change.
    /// </summary>
    public class SelectInterpDialog : DialogFragment
    {
        const string radix1 = "Radix1";
        const string radix2 = "Radix2";
        const string aspects1 = "Aspects1";
        const string aspects1to2 = "Aspects1to2";
        const string houses1 = "Houses1";
        const string houses2 = "Houses2";

        /// <summary>
        /// The filter flags are static, so the All / App / My choice carries over to the next time
        /// the dialog is opened; exactly one of them is true at a time.
        /// </summary>
        private static bool showApp = false;
        private static bool showMy = false;

        private static bool showAll = true;

        /// <summary>
        /// These snapshot the chart state when the dialog is created; a chart change made while it
        /// is open is not reflected.
        /// </summary>
        bool isDualChart = StaticAstroData.IsDualChart;
        bool isNatalUsed = StaticAstroData.IsDualChart0;
        bool isSynastry = StaticAstroData.ChartTypes == ChartTypes.Synastry;
        bool isTransits = StaticAstroData.ChartTypes == ChartTypes.Transits;

        private ListView lv;
        private RadioButton rbAll;
        private RadioButton rbApp;
        private RadioButton rbMy;

        /// <summary>
        /// listKeys and listTitles are filled in step so that a list position maps to the section
        /// key at the same index; the houses branch below breaks that step (see there).
        /// </summary>
        public List<string> listKeys = new List<string>();
        public List<string> listTitles = new List<string>();

        private List<ObjectDetailedInfo> listObjects1;
        private List<ObjectDetailedInfo> listObjects2;
        private List<RowAspectInfo> listAspects;
        private AscMcVxInterpFragment houseFragment;

        private string interpTextRadix1;
        private string interpTextRadix2;
        private string interpTextAspects;
        private string interpTextAspects12;
        private string interpTextHouse1;
        private string interpTextHouse2;

        /// <summary>
        /// Used by the system when it recreates the fragment; the chart data is not kept, so the
        /// recreated dialog closes itself.
        /// </summary>
        public SelectInterpDialog()
        {
        }

        /// <summary>
        /// Builds the section list. The two-chart layout is used only when the chart is dual and a
        /// second object list is given; otherwise only the first chart's planets, aspects and
        /// houses are offered.
        /// </summary>
        public SelectInterpDialog(Activity act, List<ObjectDetailedInfo> listObj1,
            List<ObjectDetailedInfo> listObj2, List<RowAspectInfo> listAsp,
            AscMcVxInterpFragment houseFragm)
        {
            listObjects1 = listObj1;
            listObjects2 = listObj2;
            listAspects = listAsp;            
            houseFragment = houseFragm;

            if (isDualChart && listObjects2 != null)
            {
                listKeys.Add(radix1);
                listKeys.Add(radix2);
                listTitles.Add(act.GetString(Resource.String.rb_radix1));
                listTitles.Add(act.GetString(Resource.String.rb_radix2));

                // AspectsBetween 1 hides within-chart aspects and any positive value shows aspects
                // between charts, so 0 gives only the first, 1 only the second and 2 or more both.
                if (Aspect.AspectsBetween != 1)
                {
                    listKeys.Add(aspects1);
                    listTitles.Add(act.GetString(Resource.String.rb_aspects));
                }
                if (Aspect.AspectsBetween > 0)
                {
                    listKeys.Add(aspects1to2);
                    listTitles.Add(act.GetString(Resource.String.rb_aspects1to2));
                }
                // The house title is added before its key, for both branches, so every title still
                // lines up with the key at the same index.
                listTitles.Add(act.GetString(Resource.String.rb_house));
                // Transits and progressions offer houses only for the first chart; the other dual
                // types also offer the second chart's houses.
                if (StaticAstroData.ChartTypes == ChartTypes.Transits ||
                    StaticAstroData.ChartTypes == ChartTypes.Progressions)
                {
                    listKeys.Add(houses1);
                }
                else
                {
                    listKeys.Add(houses1);
                    listKeys.Add(houses2);
                    listTitles.Add(act.GetString(Resource.String.rb_house2));
                }
            }
            else
            {
                listKeys.Add(radix1);
                listTitles.Add(act.GetString(Resource.String.rb_radix1));
                listKeys.Add(aspects1);
                listTitles.Add(act.GetString(Resource.String.rb_aspects));
                listKeys.Add(houses1);
                listTitles.Add(act.GetString(Resource.String.rb_house));
            }
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            if (listObjects1 == null)
            {
                Dismiss();
                return new AlertDialog.Builder(Activity).Create();
            }
            AlertDialog.Builder builder = new AlertDialog.Builder(this.Activity);

            View view = this.Activity.LayoutInflater.Inflate(Resource.Layout.selectinterp_dialog, null);

            lv = view.FindViewById<ListView>(Resource.Id.listView1);
            lv.Adapter = new ArrayAdapter<string>(this.Activity,
                Android.Resource.Layout.SimpleListItem1, listTitles);
            rbAll = view.FindViewById<RadioButton>(Resource.Id.rb_all);
            // The radio buttons start from the static flags so the last filter is shown again.
            rbAll.Checked = showAll;
            rbApp = view.FindViewById<RadioButton>(Resource.Id.rb_app);
            rbApp.Checked = showApp;
            rbMy = view.FindViewById<RadioButton>(Resource.Id.rb_my);
            rbMy.Checked = showMy;

            rbAll.CheckedChange += RbAll_CheckedChange;
            rbApp.CheckedChange += RbApp_CheckedChange;
            rbMy.CheckedChange += RbMy_CheckedChange;

            lv.ItemClick += lv_ItemClick;

            builder.SetView(view);            
            builder.SetNegativeButton(Resource.String.cancel, DoCancel);

            return builder.Create();
        }

        private static string sps = "        ";
        private static string sp = " ";
        private static string nl = "\n";

        /// <summary>
        /// Adds the user-written interpretation whose type and id match the item, if there is one.
        /// The stored object's Title is overwritten with the item's title, so it is shown under the
        /// chart's label rather than the user's own.
        /// </summary>
        private void AddMyInterp(List<Interpretation> list,
               IdTitle item)
        {
            MyInterpretation it = StaticAstroData.Ndc.Interpretations.FirstOrDefault(
                     i => i.Type == item.InterpType &&
                     i.Id == item.Id);
            if (it != null)
            {
                it.Title = item.Title;
                list.Add(it);
            }
        }

        void lv_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The tapped position is resolved through listKeys, so the keys must stay aligned with
            // the titles shown by the adapter.
            switch (listKeys[e.Position])
            {
                case radix1:
                    TextActivity.Text = InterpRadix1();
                    break;
                case radix2:
                    TextActivity.Text = InterpRadix2();
                    break;
                case aspects1:
                    TextActivity.Text = InterpAspects1();
                    break;
                case aspects1to2:
                    TextActivity.Text = InterpAspects1to2();
                    break;
                case houses1:
                    TextActivity.Text = InterpHouses1();
                    break;
                case houses2:
                    TextActivity.Text = InterpHouses2();
                    break;
            }
            // The text is handed over through the static TextActivity.Text before the activity is
            // started.
            this.Activity.StartActivity(typeof(TextActivity));            
        }

        string InterpRadix1()
        {
            // A non-empty cache is returned as is; an empty result is stored as a single space so
            // a section with nothing to show is not rebuilt on every tap.
            if (string.IsNullOrEmpty(interpTextRadix1))
            {
                interpTextRadix1 = string.Empty;
                List<Interpretation> list = new List<Interpretation>();

                foreach (var item in listObjects1)
                {
                    List<IdTitle> ids1 = item.GetIdsList();

                    if (ids1 != null)
                    {
                        foreach (var item1 in ids1)
                        {
                            // Built-in texts are added only when the natal chart is in use and
                            // only for type 0; user texts are added whatever the chart type.
                            if (isNatalUsed && item1.InterpType == 0)
                            {
                                if (showAll || showApp)
                                {
                                    List<Interpretation> interp = StaticAstroData.InterpDc.GetInterpretations(item1);
                                    if (interp != null)
                                    {
                                        list.AddRange(interp);
                                    }
                                }
                            }
                            if (showAll || showMy)
                            {
                                AddMyInterp(list, item1);
                            }
                        }
                    }
                }

                // Ascendant and MC entries come after the planets, so their texts follow the
                // planet texts in the output.
                List<IdTitle> list1 = houseFragment.HouseAdapter.GetAscMcList(StaticAstroData.Hb.HousesGroup.Asc,
                    StaticAstroData.GetZodiac(StaticAstroData.Hb.HousesGroup.Asc), StaticAstroData.Hb.HousesGroup.Mc,
                    StaticAstroData.GetZodiac(StaticAstroData.Hb.HousesGroup.Mc), false);
                if (list1 != null)
                {
                    foreach (var item in list1)
                    {
                        if (isNatalUsed)
                        {
                            if (showAll || showApp)
                            {
                                if (item.InterpType == 0)
                                {
                                    List<Interpretation> interp = StaticAstroData.InterpDc.GetInterpretations(item);
                                    if (interp != null)
                                    {
                                        list.AddRange(interp);
                                    }
                                }
                            }
                        }
                        if (showAll || showMy)
                        {
                            AddMyInterp(list, item);
                        }
                    }
                }
                // Vertex has only user texts, so it is skipped entirely when only built-in texts
                // are shown.
                if (showAll || showMy)
                {
                    List<IdTitle> list2 = houseFragment.HouseAdapter.GetVxList(StaticAstroData.Hb.HousesGroup.Vx,
                       StaticAstroData.GetZodiac(StaticAstroData.Hb.HousesGroup.Vx), StaticAstroData.Hb.GetHouseSetting(StaticAstroData.Hb.HousesGroup.Vx), false);
                    if (list2 != null)
                    {
                        foreach (var item in list2)
                        {
                            AddMyInterp(list, item);
                        }
                    }
                }

                foreach (var item in list)
                {
                    // Each entry is indented and laid out as its title line, then its description
                    // line.
                    interpTextRadix1 += sps + item.Title + sp + nl + sps + item.Description + sp + nl;
                }

                if (string.IsNullOrEmpty(interpTextRadix1))
                {
                    interpTextRadix1 = sp;
                }
            }
            return interpTextRadix1;
        }

        /// <summary>
        /// Second chart's planets. Unlike the first chart, this does not depend on isNatalUsed, and
        /// it also takes transit texts for items of type 1.
        /// </summary>
        string InterpRadix2()
        {
            if (string.IsNullOrEmpty(interpTextRadix2))
            {
                interpTextRadix2 = string.Empty;
                List<Interpretation> list = new List<Interpretation>();

                foreach (var item in listObjects2)
                {
                    List<IdTitle> ids1 = item.GetIdsList();

                    if (ids1 != null)
                    {
                        foreach (var item1 in ids1)
                        {
                            if (showAll || showApp)
                            {
                                if (item1.InterpType == 0)
                                {
                                    List<Interpretation> interp = StaticAstroData.InterpDc.GetInterpretations(item1);
                                    if (interp != null)
                                    {
                                        list.AddRange(interp);
                                    }
                                }
                                if (item1.InterpType == 1)
                                {
                                    List<InterpTransit> interp = StaticAstroData.InterpTransitDc.GetInterpretations(item1);
                                    if (interp != null)
                                    {
                                        list.AddRange(interp);
                                    }
                                }
                            }

                            if (showAll || showMy)
                            {
                                AddMyInterp(list, item1);
                            }
                        }
                    }
                }

                // In synastry the second chart gets its own Ascendant, MC and Vertex entries; in
                // other dual types except transits only user texts for them are added; transits
                // add none.
                if (isSynastry)
                {
                    //natal Doma
                    List<IdTitle> list1 = houseFragment.HouseAdapter.GetAscMcList(StaticAstroData.Hb2.HousesGroup.Asc,
                        StaticAstroData.GetZodiac(StaticAstroData.Hb2.HousesGroup.Asc), StaticAstroData.Hb2.HousesGroup.Mc,
                        StaticAstroData.GetZodiac(StaticAstroData.Hb2.HousesGroup.Mc), true);
                    if (list1 != null)
                    {
                        foreach (var item in list1)
                        {
                            if (showAll || showApp)
                            {
                                if (item.InterpType == 0)
                                {
                                    List<Interpretation> interp = StaticAstroData.InterpDc.GetInterpretations(item);
                                    if (interp != null)
                                    {
                                        list.AddRange(interp);
                                    }
                                }
                            }
                            if (showAll || showMy)
                            {
                                AddMyInterp(list, item);
                            }
                        }
                    }
                    //Vertex
                    if (showAll || showMy)
                    {
                        List<IdTitle> list2 = houseFragment.HouseAdapter.GetVxList(StaticAstroData.Hb2.HousesGroup.Vx,
                            StaticAstroData.GetZodiac(StaticAstroData.Hb2.HousesGroup.Vx), StaticAstroData.Hb2.GetHouseSetting(StaticAstroData.Hb2.HousesGroup.Vx), true);
                        if (list2 != null)
                        {
                            foreach (var item in list2)
                            {
                                AddMyInterp(list, item);
                            }
                        }
                    }
                }
                else
                {
                    if (!isTransits)
                    {
                        if (showAll || showMy)
                        {
                            //Doma Partner
                            List<IdTitle> list1 = houseFragment.HouseAdapter.GetAscMcList(StaticAstroData.Hb2.HousesGroup.Asc,
                                StaticAstroData.GetZodiac(StaticAstroData.Hb2.HousesGroup.Asc), StaticAstroData.Hb2.HousesGroup.Mc,
                                StaticAstroData.GetZodiac(StaticAstroData.Hb2.HousesGroup.Mc), true);
                            if (list1 != null)
                            {
                                foreach (var item in list1)
                                {
                                    AddMyInterp(list, item);
                                }
                            }
                            //Vertex Partner
                            List<IdTitle> list2 = houseFragment.HouseAdapter.GetVxList(StaticAstroData.Hb2.HousesGroup.Vx,
                                StaticAstroData.GetZodiac(StaticAstroData.Hb2.HousesGroup.Vx), StaticAstroData.Hb2.GetHouseSetting(StaticAstroData.Hb2.HousesGroup.Vx), true);
                            if (list2 != null)
                            {
                                foreach (var item in list2)
                                {
                                    AddMyInterp(list, item);
                                }
                            }
                        }
                    }
                }

                foreach (var item in list)
                {
                    interpTextRadix2 += sps + item.Title + sp + nl + sps + item.Description + sp + nl;
                }

                if (string.IsNullOrEmpty(interpTextRadix2))
                {
                    interpTextRadix2 = sp;
                }
            }
            return interpTextRadix2;
        }

        string InterpAspects1()
        {
            if (string.IsNullOrEmpty(interpTextAspects))
            {
                interpTextAspects = string.Empty;
                List<Interpretation> list = new List<Interpretation>();

                // Within-chart aspects: IsTransitTransit selects them here, and the rest go to
                // InterpAspects1to2. Built-in texts need IsFullInterp and type 0; user texts need
                // neither.
                foreach (var item in listAspects.Where(a => a.IsTransitTransit))
                {
                    IdTitle item1 = item.AspectIdTitle;

                    if (item1 != null)
                    {
                        if (item.IsFullInterp)
                        {
                            if (showAll || showApp)
                            {
                                if (item1.InterpType == 0)
                                {

                                    List<Interpretation> interp = StaticAstroData.InterpDc.GetInterpretations(item1);
                                    if (interp != null)
                                    {
                                        list.AddRange(interp);
                                    }
                                }
                            }
                        }
                        if (showAll || showMy)
                        {
                            AddMyInterp(list, item1);
                        }
                    }
                }

                foreach (var item in list)
                {
                    interpTextAspects += sps + item.Title + sp + nl + sps + item.Description + sp + nl;
                }

                if (string.IsNullOrEmpty(interpTextAspects))
                {
                    interpTextAspects = sp;
                }
            }
            return interpTextAspects;
        }

        string InterpAspects1to2()
        {
            if (string.IsNullOrEmpty(interpTextAspects12))
            {
                interpTextAspects12 = string.Empty;
                List<Interpretation> list = new List<Interpretation>();

                // Aspects between the charts: built-in texts come from the transit source for type
                // 1 and the synastry source for type 2, and other types get only user texts.
                foreach (var item in listAspects.Where(a => !a.IsTransitTransit))
                {
                    IdTitle item1 = item.AspectIdTitle;

                    if (item1 != null)
                    {
                        if (item.IsFullInterp)
                        {
                            if (showAll || showApp)
                            {
                                if (item1.InterpType == 1)
                                {
                                    List<InterpTransit> interp = StaticAstroData.InterpTransitDc.GetInterpretations(item1);
                                    if (interp != null)
                                    {
                                        list.AddRange(interp);
                                    }
                                }
                                if (item1.InterpType == 2)
                                {
                                    List<InterpSynastry> interp = StaticAstroData.InterpSynastryDc.GetInterpretations(item1);
                                    if (interp != null)
                                    {
                                        list.AddRange(interp);
                                    }
                                }
                            }
                        }

                        if (showAll || showMy)
                        {
                            AddMyInterp(list, item1);
                        }
                    }
                }

                foreach (var item in list)
                {
                    interpTextAspects12 += sps + item.Title + sp + nl + sps + item.Description + sp + nl;
                }

                if (string.IsNullOrEmpty(interpTextAspects12))
                {
                    interpTextAspects12 = sp;
                }
            }
            return interpTextAspects12;
        }

        /// <summary>
        /// First chart's houses; house-lord user texts are added only when the natal chart is in
        /// use.
        /// </summary>
        string InterpHouses1()
        {
            if (string.IsNullOrEmpty(interpTextHouse1))
            {
                interpTextHouse1 = string.Empty;
                List<Interpretation> list = new List<Interpretation>();

                foreach (var item in houseFragment.HouseAdapter.Objects)
                {
                    IdTitle item1 = item.HouseIdTitle;

                    // Unlike the planet list, house items are looked up without checking
                    // InterpType.
                    if (isNatalUsed)
                    {
                        if (showAll || showApp)
                        {
                            List<Interpretation> interp = StaticAstroData.InterpDc.GetInterpretations(item1);
                            if (interp != null)
                            {
                                list.AddRange(interp);
                            }
                        }
                    }
                    if (showAll || showMy)
                    {
                        AddMyInterp(list, item1);

                        if (isNatalUsed)
                        {
                            foreach (var ti in item.LordIdTitles)
                            {
                                AddMyInterp(list, ti);
                            }
                        }
                    }
                }

                foreach (var item in list)
                {
                    interpTextHouse1 += sps + item.Title + sp + nl + sps + item.Description + sp + nl;
                }

                if (string.IsNullOrEmpty(interpTextHouse1))
                {
                    interpTextHouse1 = sp;
                }
            }
            return interpTextHouse1;
        }

        /// <summary>
        /// Second chart's houses: built-in texts and lord texts only for synastry; partnership also
        /// adds the user text for the house's second id.
        /// </summary>
        string InterpHouses2()
        {
            if (string.IsNullOrEmpty(interpTextHouse2))
            {
                interpTextHouse2 = string.Empty;
                List<Interpretation> list = new List<Interpretation>(); ;

                bool isPartnership = StaticAstroData.ChartTypes == ChartTypes.Partnership;

                foreach (var item in houseFragment.HouseAdapter.Objects2)
                {
                    IdTitle item1 = item.HouseIdTitle;

                    if (isSynastry)
                    {
                        if (showAll || showApp)
                        {
                            List<Interpretation> interp = StaticAstroData.InterpDc.GetInterpretations(item1);
                            if (interp != null)
                            {
                                list.AddRange(interp);
                            }
                        }
                    }
                    if (showAll || showMy)
                    {
                        AddMyInterp(list, item1);

                        if (isSynastry)
                        {
                            foreach (var ti in item.LordIdTitles)
                            {
                                AddMyInterp(list, ti);
                            }
                        }
                        if (isPartnership)
                        {
                            AddMyInterp(list, item.HouseIdTitle2);
                        }
                    }
                }

                foreach (var item in list)
                {
                    interpTextHouse2 += sps + item.Title + sp + nl + sps + item.Description + sp + nl;
                }

                if (string.IsNullOrEmpty(interpTextHouse2))
                {
                    interpTextHouse2 = sp;
                }
            }
            return interpTextHouse2;
        }

        void DoCancel(object sender, DialogClickEventArgs e)
        {
        }

        /// <summary>
        /// Clears every cached section so the next tap rebuilds it under the new filter.
        /// </summary>
        private void SetStringEnpty()
        {
            interpTextRadix1 = interpTextRadix2 = interpTextAspects =
                interpTextAspects12 = interpTextHouse1 = interpTextHouse2 = string.Empty;
        }

        /// <summary>
        /// Only the button that becomes checked acts; the unchecked button also raises this event,
        /// and it is ignored so the flags are not reset twice.
        /// </summary>
        void RbAll_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                showAll = true;
                showApp = false;
                showMy = false;
                SetStringEnpty();
            }
        }

        void RbApp_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                showApp = true;
                showAll = false;
                showMy = false;
                SetStringEnpty();
            }
        }

        void RbMy_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                showMy = true;
                showApp = false;
                showAll = false;
                SetStringEnpty();
            }
        }
    }
}
