using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using System.Linq;
using View = Android.Views.View;

namespace AstrologicalChartsFree
{
    [Activity]
    public class InterpSelectActivity : MyInterpActivity
    {
        /// <summary>
        /// The item picked on the first selection screen, read by the screen it opens.
        /// </summary>
        public static IdTitleInst SelectedInstance { get; protected set; }
        protected List<IdTitleInst> listInst;
        protected void SetAdapter()
        {
            lv.Adapter = new IdTitleInstAdapter(this, listInst);
        }

        protected void SetEventSelect(System.Type typeAct)
        {
            lv.ItemClick += (sender, e) =>
            {
                // The index into listInst relies on the adapter showing listInst in the same
                // order.
                SelectedInstance = listInst[e.Position];
                StartActivity(typeAct);
            };
        }

    }
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class ObjectForZodiacActivity : InterpSelectActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Only instances with IsUse0 are listed, followed by Asc, Mc, Vertex and the house
            // entries.
            var list = SkyInstance.ListAllInst.Where(p => p.IsUse0);
            listInst = list.Select(s => new IdTitleInst(s, false, null)).ToList();
            listInst.Add(new IdTitleInst(asc, asc, false));
            listInst.Add(new IdTitleInst(mc, mc, false));
            listInst.Add(new IdTitleInst("Vx", vertex, false));
            foreach (var house in HouseSetting.ListHouseSettings)
            {
                listInst.Add(new IdTitleInst(((int)house.Home).ToString(), house.HomeName123, false));
            }
            SetAdapter();
            SetEventSelect(typeof(ZodiacForObjectActivity));
        }


    }

    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class ZodiacForObjectActivity : InterpSelectActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var list = Zodiac.zodiacs;
            listInst = list.Select(s => new IdTitleInst(s)).ToList();
            SetAdapter();
            lv.ItemClick += (sender, e) =>
            {
                var sign = listInst[e.Position];
                // The interpretation id joins object id and sign id with a dot. The title is the
                // two titles joined with no separator.
                IdInterp = SelectedInstance.Id + dot + sign.Id;
                TitleInterp = SelectedInstance.Title + sign.Title;
                // Types above 2, such as transit 3 and 90, get a chart-type prefix on the title.
                if (TypeInterp > 2)
                {
                    TitleInterp = TextHelper.GetChartType(TypeInterp) + TitleInterp;
                }
                StartActivity(typeof(MyInterpretationSaveActivity));
            };
        }
    }

    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class ObjectForHouseActivity : InterpSelectActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var list = SkyInstance.ListAllInst.Where(p => p.IsUse0);
            listInst = list.Select(s => new IdTitleInst(s, false, null)).ToList();
            listInst.Add(new IdTitleInst("Vx", vertex, false));
            // Type 2 adds only Asc and Mc. Other types add the IsUse1 objects and the twelve house
            // entries, numbered 1 to 12.
            if (TypeInterp == 2)
            {
                listInst.Add(new IdTitleInst(asc, asc, false));
                listInst.Add(new IdTitleInst(mc, mc, false));
            }                
            else
            {
                var list0 = SkyInstance.ListAllInst.Where(p => p.IsUse1);
                listInst.AddRange(list0.Select(s => new IdTitleInst(s, true, null)));
                string stro = GetString(Resource.String.txtInHouse0) + " {0} " + GetString(Resource.String.txt_NomerHouseIn);
                // In the Russian locale an "a" is appended to the phrase used for the house
                // number.
                if (NamedInstance.IsRus)
                    stro += "a";
                for (int i = 1; i <= 12; i++)
                    listInst.Add(new IdTitleInst(i.ToString(), string.Format(stro, i), false));
            }               
            SetAdapter();
            SetEventSelect(typeof(HouseForObjectActivity));
        }
    }

}
