using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsFree
{
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class AspectInterpActivity : MyInterpActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var insts = new AspectInterpAdapter(this);
            lv.Adapter = insts;

            lv.ItemClick += (sender, e) =>
            {
                insts.SetSelection(e.Position);
            };
        }
    }

    /// <summary>
    /// Lists the active aspects and keeps the chosen one in a static property that the next screens
    /// read.
    /// </summary>
    public class AspectInterpAdapter : BaseAdapter<Aspect>
    {
        Activity act;
        List<Aspect> listAspect;

        /// <summary>
        /// Views are cached by position once built, and convertView is never reused. Each row is
        /// inflated only once during the adapter's lifetime.
        /// </summary>
        List<View> listView = new List<View>();

        public AspectInterpAdapter(Activity context)
        {
            act = context;
            // A copy is taken, so later changes to ListActiveAspects do not change this adapter's
            // rows.
            listAspect = Aspect.ListActiveAspects.ToList();
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Aspect this[int position]
        {
            get { return listAspect[position]; }
        }

        public override int Count
        {
            get
            {
                return listAspect.Count;
            }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (position < listView.Count)
            {
                return listView[position];
            }
            // Rows before position are built first, so each row is cached at its own position.
            while (listView.Count < position)
                GetView(listView.Count, null, parent);

            var instAsp = listAspect[position];

            View view;
            // Aspects with an image resource use the custom layout. The others fall back to the
            // plain platform list item.
            if (instAsp.ResourceId > 0)
            {
                view = act.LayoutInflater.Inflate(Resource.Layout.InterpAspectListItem, null);

                var tt = view.FindViewById<TextView>(Resource.Id.realtext);
                tt.Text = instAsp.NameFull;
                StaticAstroData.SetTextColor(tt);

                view.FindViewById<ImageView>(Resource.Id.aspectImg).SetImageResource(instAsp.ResourceId);
            }
            else
            {
                view = act.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem1, null);
                view.FindViewById<TextView>(Android.Resource.Id.Text1).Text = instAsp.NameFull;
            }

            listView.Add(view);

            return view;
        }

        /// <summary>
        /// Static, so the value lasts across activities. It is overwritten on every selection.
        /// </summary>
        public static Aspect SelectedAspect { get; private set; }

        public void SetSelection(int position)
        {
            SelectedAspect = listAspect[position];

            // Types 0 to 2 (natal, transit, synastry) use the plain aspect screens. Higher types
            // use the progressed, direction and return screens.
            if (MyInterpActivity.TypeInterp > 2)
                act.StartActivity(typeof(ObjectsProgrDirRetAspectActivity));
            else
                act.StartActivity(typeof(ObjectsInterpAspectActivity));
        }
    }


    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class ObjectsInterpAspectActivity : InterpSelectActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var lIA = SkyInstance.ListAllInst.Where(p => p.IsFullUse0).ToList();

            // For natal charts, the last full-use object is dropped. The count check keeps
            // RemoveAt from throwing on an empty list.
            if (TypeInterp == 0 && lIA.Count > 0)
            {
                lIA.RemoveAt(lIA.Count - 1);
            }

            listInst = lIA.Select(s => new IdTitleInst(s, false)).ToList();

            // The first house setting stands for the Ascendant. The list must not be empty, or
            // indexing throws.
            if (HouseSetting.ListHouseSettings[0].IsAspectUse)
            {
                listInst.Add(new IdTitleInst(asc, asc, false));
            }

            SetAdapter();

            SetEventSelect(typeof(ObjectsInterpAspectActivity2));
        }
    }

    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class ObjectsInterpAspectActivity2 : InterpSelectActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var isSecond = TypeInterp > 0;

            List<SkyInstance> lSI;
            if (TypeInterp == 0)
            {
                if (SelectedInstance.ImgResId > 0)
                {
                    // In a natal chart, only planets numbered above the selected one are listed.
                    // This way each pair appears only once, for example 3 with 5 but never 5 with
                    // 3.
                    lSI = SkyInstance.ListAllInst.Where(p => p.IsFullUse0 && SelectedInstance.Number < (int)p.PlanetEnum).ToList();
                }
                else
                {
                    lSI = SkyInstance.ListAllInst.Where(p => p.IsFullUse0).ToList();
                }
            }
            else if (TypeInterp == 1)
            {
                lSI = SkyInstance.ListAllInst.Where(p => p.IsFullUse1).ToList();
            }
            else
            {
                lSI = SkyInstance.ListAllInst.Where(p => p.IsFullUse0).ToList();
            }

            listInst = lSI.Select(s => new IdTitleInst(s, isSecond)).ToList();

            SetAdapter();

            lv.ItemClick += ListViewItemClick;
        }

        void ListViewItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var ins = listInst[e.Position];

            if (TypeInterp == 1)
            {
                // For transits, the transit object comes first in the key and the natal object
                // last.
                IdInterp = ins.Id + dot + AspectInterpAdapter.SelectedAspect.TypeName + dot + SelectedInstance.Id;
                TitleInterp = AspectInterpAdapter.SelectedAspect.NameFull + sp + TextHelper.Transit + sp + ins.Title + dash + TextHelper.Natal + sp + SelectedInstance.Title;
            }
            else
            {
                IdInterp = SelectedInstance.Id + dot + AspectInterpAdapter.SelectedAspect.TypeName + dot + ins.Id;
                TitleInterp = AspectInterpAdapter.SelectedAspect.NameFull + sp + SelectedInstance.Title + dash + ins.Title;

                // The key is reversed when the selected object has no image, or when in synastry
                // the selected number is the larger one. The result then has the same ordering as
                // the other path.
                if (SelectedInstance.ImgResId == 0 || (TypeInterp == 2 && SelectedInstance.Number > ins.Number))
                {
                    var idsIA = IdInterp.Split('.');
                    // The swap is done only when the split gives exactly three parts. An id that
                    // itself contains a dot leaves the key unswapped.
                    if (idsIA.Length == 3)
                    {
                        IdInterp = idsIA[2] + dot + idsIA[1] + dot + idsIA[0];
                    }
                }
            }

            if (TypeInterp == 2)
            {
                TitleInterp = TextHelper.Synastry + TitleInterp;
            }

            StartActivity(typeof(MyInterpretationSaveActivity));
        }
    }

    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class ObjectsProgrDirRetAspectActivity : InterpSelectActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var lSI = SkyInstance.ListAllInst.Where(p => p.IsFullUse0);

            // Natal objects are built with the nul marker, which keeps their ids apart from the
            // second-chart entries added below.
            listInst = lSI.Select(s => new IdTitleInst(s, false, nul)).ToList();

            if (HouseSetting.ListHouseSettings[0].IsAspectUse)
            {
                listInst.Add(new IdTitleInst(asc + nul, asc, false));
            }

            // Type 4 offers only natal objects.
            if (TypeInterp != 4)
            {
                List<SkyInstance> lSIA = SkyInstance.ListAllInst.Where(p => p.IsFullUse0 || p.IsFullUse1).ToList();
                // The last object is dropped. This throws if no object is in full use.
                lSIA.RemoveAt(lSIA.Count - 1);

                foreach (var sky in lSIA)
                {
                    listInst.Add(new IdTitleInst(sky, true));
                }

                if (HouseSetting.ListHouseSettings[0].IsAspectUse)
                {
                    listInst.Add(new IdTitleInst(asc, asc, true));
                }
            }

            SetAdapter();

            SetEventSelect(typeof(ObjectsProgrDirRetAspectActivity2));
        }
    }

    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class ObjectsProgrDirRetAspectActivity2 : InterpSelectActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            IEnumerable<SkyInstance> lSIA;

            var isAspRegular = false;

            if (SelectedInstance.ImgResId > 0)
            {
                if (SelectedInstance.IsSecond)
                {
                    // A second-chart planet is paired only with higher-numbered planets, so each
                    // pair is listed once.
                    lSIA = SkyInstance.ListAllInst.Where(p => (p.IsFullUse0 || p.IsFullUse1) && SelectedInstance.Number < (int)p.PlanetEnum);
                }
                else
                {
                    isAspRegular = true;
                    
                    lSIA = SkyInstance.ListAllInst.Where(p => p.IsFullUse0 || p.IsFullUse1);
                }
            }
            else
            {
                lSIA = SkyInstance.ListAllInst.Where(p => p.IsFullUse0 || p.IsFullUse1);
            }

            listInst = lSIA.Select(s => new IdTitleInst(s, true)).ToList();

            if (isAspRegular)
            {
                if (HouseSetting.ListHouseSettings[0].IsAspectUse)
                {
                    listInst.Add(new IdTitleInst(asc, asc, true));
                }

                // Houses are offered as aspect partners only for types below 9.
                if (TypeInterp < 9)
                {
                    // A conjunction lists all houses. Other aspects, except the opposition and
                    // those with a symbol, list only houses 1 to 6.
                    if (AspectInterpAdapter.SelectedAspect.Type == AspectType.Asp0)
                    {
                        foreach (var item in HouseSetting.ListHouseSettings)
                        {
                            listInst.Add(new IdTitleInst(((int)item.Home).ToString(), item.HomeName123, true));
                        }
                    }
                    else if (AspectInterpAdapter.SelectedAspect.Type != AspectType.Asp180 && string.IsNullOrEmpty(AspectInterpAdapter.SelectedAspect.Symvol))
                    {
                        foreach (var item in HouseSetting.ListHouseSettings)
                        {
                            var numH = (int)item.Home;
                            if (numH < 7)
                            {
                                listInst.Add(new IdTitleInst(numH.ToString(), item.HomeName123, true));
                            }
                        }
                    }
                }
            }

            SetAdapter();

            lv.ItemClick += ListViewItemClick;
        }

        void ListViewItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var ins = listInst[e.Position];

            // For a second-chart planet, it comes first in the key. In every other case the chosen
            // row comes first and the selected object last.
            if (SelectedInstance.IsSecond && SelectedInstance.ImgResId > 0)
            {
                IdInterp = SelectedInstance.Id + dot + AspectInterpAdapter.SelectedAspect.TypeName + dot + ins.Id;
            }
            else
            {
                IdInterp = ins.Id+ dot + AspectInterpAdapter.SelectedAspect.TypeName + dot + SelectedInstance.Id;
            }

            if (SelectedInstance.IsSecond)
            {
                TitleInterp = TextHelper.GetChartType(TypeInterp) + AspectInterpAdapter.SelectedAspect.NameFull + sp + SelectedInstance.Title + dash + ins.Title;
            }
            else
            {
                TitleInterp = AspectInterpAdapter.SelectedAspect.NameFull + sp + ins.Title + TextHelper.GetChartType2(TypeInterp) + dash + TextHelper.Natal + sp + SelectedInstance.Title;
            }

            StartActivity(typeof(MyInterpretationSaveActivity));
        }
    }

    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class PlanetRrSsActivity : InterpSelectActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The first two entries of Planets10 are skipped and are never offered for retrograde
            // or station texts.
            var listSiA = SkyInstance.Planets10.Skip(2);

            listInst = listSiA.Select(s => new IdTitleInst(s)).ToList();

            SetAdapter();

            SetEventSelect(typeof(RetrOrStatActivity));
        }
    }

    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class RetrOrStatActivity : InterpSelectActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The ids R and S become the last part of the key, as in "<object>.R".
            listInst = new List<IdTitleInst>
            {
                new IdTitleInst("R", GetString(Resource.String.reversedMotion)),
                new IdTitleInst("S", GetString(Resource.String.standStation))
            };

            SetAdapter();

            lv.ItemClick += (sender, e) =>
            {
                var ins = listInst[e.Position];

                IdInterp = SelectedInstance.Id + dot + ins.Id;
                TitleInterp = SelectedInstance.Title + sp + ins.Title;

                StartActivity(typeof(MyInterpretationSaveActivity));
            };
        }
    }


    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class StarSelectActivity : InterpSelectActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Stars are sorted by name for display. The id saved is IdStar, not the position in
            // the list.
            var listSN = StaticAstroData.Fsdc.ListStars.OrderBy(o => o.Name);

            listInst = listSN.Select(s => new IdTitleInst(s.IdStar, s.Name, false)).ToList();

            SetAdapter();

            SetEventSelect(typeof(ObjectForStarActivity));
        }
    }
}
