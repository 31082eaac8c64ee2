using Android.App;
using Android.OS;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Rotation and screen-size changes are handled in place, so the activity is not recreated and
    /// the list and click handler are not built a second time.
    /// </summary>
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class HouseForObjectActivity : InterpSelectActivity
    {
        bool isSynastry;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // This is read before the click handler runs, because the handler below overwrites
            // TypeInterp for non-synastry charts.
            isSynastry = TypeInterp == 2;

            // The id is the bare house number, so the key ends in something like ".5". Every row
            // shares the synastry flag of the chart.
            listInst = HouseSetting.ListHouseSettings.Select(s => new IdTitleInst(((int)s.Home).ToString(), Zodiac.Inv + s.HomeNamePadeg, isSynastry))
                .ToList();

            SetAdapter();

            lv.ItemClick += (sender, e) =>
            {
                var ins = listInst[e.Position];
                // The key is the selected object id, a dot, then the house id.
                IdInterp = SelectedInstance.Id + dot + ins.Id;

                if (isSynastry)
                {
                    TitleInterp = TextHelper.Synastry + SelectedInstance.Title + ins.Title + TextHelper.Partner;
                }
                else
                {
                    // From here on, TypeInterp is 1 when the selected object comes from the second
                    // chart and 0 otherwise. Convert.ToInt32 maps true to 1 and false to 0.
                    // Screens opened later see this new value.
                    TypeInterp = Convert.ToInt32(SelectedInstance.IsSecond);
                    if (SelectedInstance.IsSecond)
                    {
                        TitleInterp = TextHelper.Transit + sp + SelectedInstance.Title + ins.Title + TextHelper.Natala;
                    }
                    else
                    {
                        TitleInterp = SelectedInstance.Title + ins.Title;
                    }
                }

                StartActivity(typeof(MyInterpretationSaveActivity));
            };
        }
    }

    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class ObjectForHouseActivity34 : InterpSelectActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Objects used in either chart are shown, all marked as second-chart objects.
            var listSiA = SkyInstance.ListAllInst.Where(p => p.IsUse0 || p.IsUse1);

            listInst = listSiA.Select(s => new IdTitleInst(s, true)).ToList();

            // Vertex, Ascendant and MC are added by hand and always come last.
            listInst.Add(new IdTitleInst("Vx", vertex, true));
            listInst.Add(new IdTitleInst(asc, asc, true));
            listInst.Add(new IdTitleInst(mc, mc, true));

            SetAdapter();

            SetEventSelect(typeof(HouseForObjectActivity34));
        }
    }

    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class HouseForObjectActivity34 : InterpSelectActivity
    {
        bool isProgres;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Type 3 is the only one that offers the second chart's own houses below.
            isProgres = TypeInterp == 3;

            // Natal houses carry the nul prefix, so their ids differ from the unprefixed
            // second-chart houses added below.
            listInst = HouseSetting.ListHouseSettings.Select(s => new IdTitleInst(nul + ((int)s.Home).ToString(), Zodiac.Inv + s.HomeNamePadeg, false))
                .ToList();

            // When Ascendant or MC was picked, only natal houses are offered.
            if (isProgres && !asc.Equals(SelectedInstance.Id) && !mc.Equals(SelectedInstance.Id))
            {
                var listHiP = HouseSetting.ListHouseSettings.Select(s => new IdTitleInst(((int)s.Home).ToString(), Zodiac.Inv + s.HomeNamePadeg, true));

                listInst.AddRange(listHiP);
            }

            SetAdapter();

            lv.ItemClick += (sender, e) =>
            {
                var ins = listInst[e.Position];
                IdInterp = SelectedInstance.Id + dot + ins.Id;

                // The IsSecond flag of the row, not its position, decides which title form is
                // used.
                if (ins.IsSecond)
                {
                    TitleInterp = TextHelper.GetChartType(3) + SelectedInstance.Title + ins.Title;;
                }
                else
                {
                    TitleInterp = SelectedInstance.Title + TextHelper.GetChartType2(TypeInterp) + ins.Title + TextHelper.Natala;
                }

                StartActivity(typeof(MyInterpretationSaveActivity));
            };
        }
    }

    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class ObjectForHouseActivity9 : InterpSelectActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var listSiA = SkyInstance.ListAllInst.Where(p => p.IsUse0 || p.IsUse1);

            listInst = listSiA.Select(s => new IdTitleInst(s, true)).ToList();

            listInst.Add(new IdTitleInst("Vx", vertex, true));
            listInst.Add(new IdTitleInst(asc, asc, true));
            listInst.Add(new IdTitleInst(mc, mc, true));

            // Houses are offered as selectable objects too, with their HomeName123 titles.
            foreach (var item in HouseSetting.ListHouseSettings)
            {
                listInst.Add(new IdTitleInst(((int)item.Home).ToString(), item.HomeName123, true));
            }

            foreach (var sky in SkyInstance.ListAllInst.Where(p => p.IsUse0))
            {
                listInst.Add(new IdTitleInst(sky, false, nul));
            }

            // Natal Vertex, Ascendant and MC take ids ending in nul (Vx0) so they stay apart from
            // the second-chart ones above.
            listInst.Add(new IdTitleInst("Vx0", vertex, false));
            listInst.Add(new IdTitleInst(asc + nul, asc, false));
            listInst.Add(new IdTitleInst(mc + nul, mc, false));

            SetAdapter();

            SetEventSelect(typeof(HouseForObjectActivity9));
        }
    }

    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class HouseForObjectActivity9 : InterpSelectActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A second-chart object gets natal houses, with nul-prefixed ids, and may also get
            // second-chart houses. A natal object gets only unprefixed houses.
            if (SelectedInstance.IsSecond)
            {
                listInst = HouseSetting.ListHouseSettings.Select(s => new IdTitleInst(nul + ((int)s.Home).ToString(), Zodiac.Inv + s.HomeNamePadeg, false))
                    .ToList();

                // Second-chart houses are added only for objects with an image, or for the Vertex.
                if (SelectedInstance.ImgResId > 0 || "Vx".Equals(SelectedInstance.Id))
                {
                    var listHiP = HouseSetting.ListHouseSettings.Select(s => new IdTitleInst(((int)s.Home).ToString(), Zodiac.Inv + s.HomeNamePadeg, true));

                    listInst.AddRange(listHiP);
                }
            }
            else
            {
                listInst = HouseSetting.ListHouseSettings.Select(s => new IdTitleInst(((int)s.Home).ToString(), Zodiac.Inv + s.HomeNamePadeg, true))
                    .ToList(); ;
            }

            SetAdapter();

            lv.ItemClick += (sender, e) =>
            {
                var ins = listInst[e.Position];
                IdInterp = SelectedInstance.Id + dot + ins.Id;

                // Each of the three branches puts the chart-type text for type 90 in a different
                // place in the title.
                if (SelectedInstance.IsSecond)
                {
                    if (ins.IsSecond)
                    {
                        TitleInterp = TextHelper.GetChartType(90) + SelectedInstance.Title + ins.Title;
                    }
                    else
                    {
                        TitleInterp = SelectedInstance.Title + TextHelper.GetChartType2(90) + ins.Title + TextHelper.Natala;
                    }
                }
                else
                {
                    TitleInterp = SelectedInstance.Title + TextHelper.Natala + ins.Title + TextHelper.GetChartType2(90);
                }

                StartActivity(typeof(MyInterpretationSaveActivity));
            };
        }
    }
}
