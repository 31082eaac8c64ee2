using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content.PM;

namespace AstrologicalChartsFree
{
	/// <summary>
	/// Orientation and screen-size changes do not recreate the activity, so the tabs and their
	/// fragments survive rotation.
	/// </summary>
	[Activity(ConfigurationChanges=ConfigChanges.Orientation|ConfigChanges.ScreenSize)]			
	public class PlanetSettingsTabs : MyTabActivityText
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

            // Each tab gets its own fragment; the number passed selects which objects it lists and
            // how PlanetAdapter lays out rows (0 planets, 1 lots, anything else user formulas).
            CreateTab(new PlanetSettingsFragment(0), GetString(Resource.String.planets), 0);
            CreateTab(new PlanetSettingsFragment(1), GetString(Resource.String.arabian_lots), 0);
            CreateTab(new PlanetSettingsFragment(2), GetString(Resource.String.user_formulas), 0);
		}

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.MenuInflater.Inflate(Resource.Menu.menu_token, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Any item other than the token menu entry, including the home button, closes the screen.
        /// </summary>
        public override  bool OnMenuItemSelected (int featureId, IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_token){
                StaticAstroData.ShowMessage (this, GetString(Resource.String.Offer_Pro), true);
            }else{
                OnBackPressed();
            }
            return  true;
        }
	}


    /// <summary>
    /// Caches the inflated view in OnCreateView, so the list and adapter are built only once per
    /// fragment instance.
    /// </summary>
    public class PlanetSettingsFragment : FragmentView
    {
        IEnumerable<ObjectSetting> objects;
        int tab;
        public PlanetSettingsFragment(int n)
        {
            // Tab 0 shows the first 28 sky objects. Tab 1 shows a vertex entry followed by
            // everything after those 28. With 30 sky objects, tab 1 would list 3 rows: the vertex,
            // then items 28 and 29.
            if (n == 0) {
                // Take is deferred, so the query is only run when PlanetAdapter copies it into its
                // own list.
                objects = SkyInstance.ListSkyInst.Take(28);
            } else if (n == 1) {
                var inss = new List<ObjectSetting>();
                inss.Add(new VertexSetting());
                inss.AddRange(SkyInstance.ListSkyInst.Skip(28));
                objects =  inss;
            } else {
                objects = LotInstance.ListLotInst;
            }
            tab = n; 
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The view is inflated once and reused, so the adapter keeps the objects it was given
            // at that first call.
            if (view == null)
            {
                view = inflater.Inflate( Resource.Layout.Planets_, null);
                var lv = view.FindViewById<ListView> (Resource.Id.listView1);
                lv.Adapter = new PlanetAdapter (Activity, objects, tab);
            }
            return view;
        }
    }



    /// <summary>
    /// Each row writes straight into its ObjectSetting through the radio-button handlers; nothing
    /// is copied back later.
    /// </summary>
    public class PlanetAdapter : BaseAdapter<ObjectSetting>
    {
        List<ObjectSetting> objects = new List<ObjectSetting>();
        Activity act;
        int tab;
        bool isDual;
        string radixName; 

        public PlanetAdapter (Activity context, IEnumerable<ObjectSetting> skyInsts , int t)
        {
            act = context;
			// The sequence is copied here, so later changes to the source list do not reach an
			// adapter that already exists.
			objects.AddRange(skyInsts);
            tab = t; 
            isDual =  StaticAstroData.IsDualChart;

            // radixName is only set for the planet tab of a dual chart, which is the only case
            // where GetView reads it.
            if (tab == 0 && isDual) {
                // Chart types 1, 3, 6 and 9 have their own label; any other dual type leaves the
                // second column without a caption.
                switch (StaticAstroData.ChartTypes) {
                case 1:
                    radixName = act.GetString( Resource.String.radix_surprogr);
                    break;
                case 3:
                    radixName = act.GetString( Resource.String.ChartType_Composite);
                    break;
                case 6:
                    radixName = act.GetString( Resource.String.ChartType_MultiRetur);
                    break;
                case 9:
                    radixName = act.GetString( Resource.String.ChartType_MultiSynast);
                    break;
                default :
                    radixName = string.Empty;
                    break;
                }
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override ObjectSetting this[int position]
        {
            get { return objects[position]; }
        }

        public  override int Count
        {
            get { return objects.Count; }
        }

        /// <summary>
        /// Rows are inflated fresh every time and convertView is ignored. Each row therefore
        /// attaches its own handlers to new widgets, and handlers never pile up on recycled views.
        /// </summary>
        public override View GetView (int position, View convertView, ViewGroup parent)
		{
            var planet = objects[position];
            View view;
            // Only the first 11 rows of the planet tab get the aspect radio buttons. Later planet
            // rows and all lot rows fall through to the plain item layout.
            if (tab == 0 && position < 11)
            {
                if (isDual)
                {
                    view = act.LayoutInflater.Inflate(Resource.Layout.PlanetDualSetting, null);
                }
                else
                {
                    view = act.LayoutInflater.Inflate(Resource.Layout.PlanetSingleSetting, null);
                }
                var  cb = view.FindViewById<RadioButton> (Resource.Id.cbDraw);
                // The checked state is set before the handler is attached, so filling in the row
                // does not write back to the setting.
                cb.Checked = planet.UseAndDrawAsp0;
                cb.CheckedChange += (_, e) =>
                {
                    planet.UseAndDrawAsp0 = e.IsChecked;
                };
                cb = view.FindViewById<RadioButton>(Resource.Id.cbUseDraw);
                cb.Checked = planet.UseAndCalcAsp0;
                cb.CheckedChange += (_, e) =>
                {
                    planet.UseAndCalcAsp0 = e.IsChecked;
                };
                cb = view.FindViewById<RadioButton>(Resource.Id.cbUseNoDraw);
                cb.Checked = planet.UseButNoAsp0;
                cb.CheckedChange += (_, e) =>
                {
                    planet.UseButNoAsp0 = e.IsChecked;
                };
                cb = view.FindViewById<RadioButton>(Resource.Id.cbDontUseDraw);
                cb.Checked = planet.NoUse0;
                cb.CheckedChange += (_, e) =>
                {
                    planet.NoUse0 = e.IsChecked;
                };

                // The second set of buttons, tinted blue, holds the settings for the second chart;
                // it exists only in the dual layout.
                if (isDual)
                {
                    var sp = view.FindViewById<TextView>(Resource.Id.TextViewRadix);
                    sp.Text = radixName;
                    StaticAstroData.SetTextBlue(sp);


                    cb = view.FindViewById<RadioButton>(Resource.Id.cbDrawSurp);
                    StaticAstroData.SetTextBlue(cb);
                    cb.Checked = planet.UseAndDrawAsp1;
                    cb.CheckedChange += (_, e) =>
                    {
                        planet.UseAndDrawAsp1 = e.IsChecked;
                    };
                    cb = view.FindViewById<RadioButton>(Resource.Id.cbUseDrawSurp);
                    StaticAstroData.SetTextBlue(cb);
                    cb.Checked = planet.UseAndCalcAsp1;
                    cb.CheckedChange += (_, e) =>
                    {
                        planet.UseAndCalcAsp1 = e.IsChecked;
                    };
                    cb = view.FindViewById<RadioButton>(Resource.Id.cbUseNoDrawSurp);
                    StaticAstroData.SetTextBlue(cb);
                    cb.Checked = planet.UseButNoAsp1;
                    cb.CheckedChange += (_, e) =>
                    {
                        planet.UseButNoAsp1 = e.IsChecked;
                    };
                    cb = view.FindViewById<RadioButton>(Resource.Id.cbDontUseDrawSurp);
                    StaticAstroData.SetTextBlue(cb);
                    cb.Checked = planet.NoUse1;
                    cb.CheckedChange += (_, e) =>
                    {
                        planet.NoUse1 = e.IsChecked;
                    };
                }
            }else if (tab < 2)
            {
                // Objects without an icon resource use the empty layout, which still has to
                // provide textView1 because it is read below.
                if (planet.ResourceId > 0)
                {
                    view = act.LayoutInflater.Inflate (Resource.Layout.PlanetSettingItem, null);
                }
                else 
                {
                    view = act.LayoutInflater.Inflate (Resource.Layout.itemNull, null);
                }
            }else
            {
                // Formula rows get an edit button; on this screen it only shows the premium
                // message.
                view = act.LayoutInflater.Inflate (Resource.Layout.PlanetFormula, null);

                var btnEdit = view.FindViewById<ImageButton> (Resource.Id.myButton1);
                // The button takes the row's background so it does not show a separate button
                // frame.
                btnEdit.Background = view.Background;
                if (StaticAstroData.IsDarkMode) {
                    btnEdit.SetImageResource (Resource.Drawable.ic_menu_edit_blue);
                }
                btnEdit.Click += BtnEdit_Click;
            }

            var tv = view.FindViewById<TextView> (Resource.Id.textView1);
            tv.Text = planet.SkyInstanceName;

			// Lots show their formula after the name, as in "Name Formula".
			if (planet is LotInstance) {
				var lot = planet as LotInstance;
				tv.Text = tv.Text + " " + lot.Formula;
			}

            // The same check that picked the layout guards the image lookup. Formula rows with an
            // icon rely on PlanetFormula having imageView1.
            if (planet.ResourceId > 0)
            {
                var image = view.FindViewById<ImageView>(Resource.Id.imageView1);
                image.SetImageResource(planet.GetResourceId());
            }
			return view;
		}

		void BtnEdit_Click (object sender, EventArgs e)
		{
			StaticAstroData.ShowMessage(act, act.GetString ( Resource.String.premium_mess), true);
		}
    }        


}
