using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Java.Util;
using Android.OS;
using Android.Net;
using Uri=Android.Net.Uri;
using Java.Net;

namespace AstrologicalChartsFree
{
	/// <summary>
	/// Planet table of the first chart; date and sidereal time show what StaticAstroData holds when
	/// the view is first built, since it is built once.
	/// </summary>
	public class ObjectsInfoFragment : FragmentView
	{
	    public ObjectDetailedInfoAdapter PlanetAdapter { get; private set; }

        public ObjectsInfoFragment(Activity act)
            : base()
        {
            PlanetAdapter = new ObjectDetailedInfoAdapter(act, false, false);
        }

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
		    if (view == null)
		    {
		        view = inflater.Inflate(Resource.Layout.ObjectsInfoLayout, null);
                ListView lv = view.FindViewById<ListView>(Resource.Id.listInfoObject);
                lv.Adapter = PlanetAdapter;
                lv.ItemClick += (sender, e) =>
                                    {
                                        PlanetAdapter.SetSelection(e.Position);
                                    };

                TextView tvDate = view.FindViewById<TextView>(Resource.Id.textViewDate);
                TextView tvTime = view.FindViewById<TextView>(Resource.Id.textViewTime);

                tvDate.Text = "Gmt = "+StaticAstroData.Eph.DateId.ToString();
                tvTime.Text = GetString(Resource.String.starTime) + " = " + StaticAstroData.ToTimeSpan(StaticAstroData.Hb.StarTime);
            }
            return view;            			
		}
	}

    /// <summary>
    /// With isDual, shows the second chart's table; without, the adapter is made in OnCreateView
    /// with this.Activity, as the constructor leaves it null.
    /// </summary>
    public class ObjectsInfoFragment2 : FragmentView
    {
		bool isDualChart;
        public ObjectDetailedInfoAdapter PlanetAdapter { get; private set; }

        public ObjectsInfoFragment2(Activity act, bool isDual)
            : base()
        {
			isDualChart = isDual;
			if (isDual) {
				PlanetAdapter = new ObjectDetailedInfoAdapter (act, true, false);
			}
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (view == null)
            {
				view = inflater.Inflate(Resource.Layout.ObjectsInfoLayout, null);

				ListView lv = view.FindViewById<ListView>(Resource.Id.listInfoObject);
				TextView tvDate = view.FindViewById<TextView>(Resource.Id.textViewDate);
				TextView tvTime = view.FindViewById<TextView>(Resource.Id.textViewTime);

				if (isDualChart)
				{					
					lv.Adapter = PlanetAdapter;					
					
					tvDate.Text = "Gmt = " + StaticAstroData.Eph2.DateId.ToString();

					// Chart types 6 to 8 hide the second sidereal time; all others show it.
					if (StaticAstroData.ChartTypes < 6 || StaticAstroData.ChartTypes > 8)
					{						
						tvTime.Text = GetString(Resource.String.starTime) + " = " + StaticAstroData.ToTimeSpan(StaticAstroData.Hb2.StarTime);
					}
					else
					{
						tvTime.Visibility = ViewStates.Gone;
					}
					 						
					StaticAstroData.SetTextBlue(tvDate);
					StaticAstroData.SetTextBlue(tvTime);                                 
				}
				else
				{		                    
                    // Non-dual mode hides both headers and uses the adapter's third flag instead
                    // of the second.
                    lv.Adapter = PlanetAdapter = new ObjectDetailedInfoAdapter(this.Activity, false, true);                    
                    tvDate.Visibility = tvTime.Visibility = ViewStates.Gone;                   
				}
				lv.ItemClick += (sender, e) =>
				{
					PlanetAdapter.SetSelection(e.Position);
				};
			}
            return view;
        }
    }

    /// <summary>
    /// Rows are the planets that have a nonzero setting and are in use, followed by the twelve
    /// houses, in that order.
    /// </summary>
    public class Object2InfoAdapter : BaseAdapter<Object2Info>
    {
		public List<Object2Info> Objects
        {
			get;
			private set;
        } = new List<Object2Info>();

		Activity act;
		Android.Graphics.Color bc;
		bool isDualChart;

		public Object2InfoAdapter (Activity context) : base () {
			act = context;
			bc = StaticAstroData.ThemeBackground;
			isDualChart = StaticAstroData.IsDualChart;
			foreach (SkyInstance sky in SkyInstance.ListSkyInst) {
				// The settings are truncated to int, so a value between -1 and 1 counts as zero
				// and leaves the planet out.
				if ((int)sky.SettingValue0 != 0 || (int)sky.SettingValue1 != 0) {
					if (StaticAstroData.IsUsePlanet(sky)) {
						Objects.Add (new Object2Info (sky, isDualChart));
					}
				}
			}			
			Objects.AddRange (GetHouses2Info);			
		}

		List<Object2Info> GetHouses2Info {
			get {
				List<Object2Info> list = new List<Object2Info>();
				// Houses 0 to 11; Object2Info gets the index, not a 1-based house number.
				for (int i = 0; i < 12; i++) {
					list.Add(new Object2Info (i, isDualChart));
				}
				return list;
			}
		}

		public override long GetItemId (int position)
		{
			return position;	
		}

		public override Object2Info this [int position] {
			get { return Objects [position];}
		}

		public override int Count {
			get { return Objects.Count; }
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			Object2Info o = Objects [position];		
			View row = act.LayoutInflater.Inflate (AstrologicalChartsFree.Resource.Layout.ObjectDetailedInfoRow, null);		
			row.SetBackgroundColor (bc);
			
			TextView tvD1 = row.FindViewById<TextView> (Resource.Id.tvD1);
			tvD1.Text = o.Value;
			StaticAstroData.SetTextColor (tvD1);
			
			row.FindViewById<ImageView> (Resource.Id.tvI1).SetImageResource (o.ZodId);
			if (o.HouseNumber != null) {
				TextView tvHouse1 = row.FindViewById<TextView> (Resource.Id.tvHouse1);
				tvHouse1.Text = o.HouseNumber;
				StaticAstroData.SetTextColor (tvHouse1);
			}

			// Reads the current StaticAstroData.IsDualChart, not the value kept from the
			// constructor, so the two can disagree if the mode changes.
			if (StaticAstroData.IsDualChart) {
				TextView tvD2 = row.FindViewById<TextView> (Resource.Id.tvD2);
				tvD2.Text = o.Value2;
				StaticAstroData.SetTextBlue (tvD2);
				
				row.FindViewById<ImageView> (Resource.Id.tvI2).SetImageResource (o.ZodId2);
				if (o.HouseNumber2 != null) {
					TextView tvHouse2 = row.FindViewById<TextView> (Resource.Id.tvHouse2);
					tvHouse2.Text = o.HouseNumber2;
					StaticAstroData.SetTextBlue (tvHouse2);
					
					TextView tvHouse12 = row.FindViewById<TextView> (Resource.Id.tvHouse12);
					tvHouse12.Text = o.HouseNumber1to2;
					StaticAstroData.SetTextColor (tvHouse12);
				}

				// Rows without a name show images; named rows hide the images and show the text
				// instead.
				if (String.IsNullOrEmpty (o.Name)) {
					row.FindViewById<TextView> (Resource.Id.tvN2).Visibility = ViewStates.Gone;
					row.FindViewById<TextView> (Resource.Id.tvN3).Visibility = ViewStates.Gone;
					
					row.FindViewById<ImageView> (Resource.Id.lvImage1).SetImageResource (o.ImageId);
					row.FindViewById<ImageView> (Resource.Id.lvImage2).SetImageResource (o.ImageId2);
				} else {
					row.FindViewById<ImageView> (Resource.Id.lvImage1).Visibility = ViewStates.Gone;
					row.FindViewById<ImageView> (Resource.Id.lvImage2).Visibility = ViewStates.Gone;
					TextView tvN2 = row.FindViewById<TextView> (Resource.Id.tvN2);
					tvN2.Text = o.Name;
					StaticAstroData.SetTextColor (tvN2);
					
					row.FindViewById<TextView> (Resource.Id.tvN3).Text = o.Name;
				}
			} else {
				if (String.IsNullOrEmpty (o.Name)) {				
					row.FindViewById<TextView> (Resource.Id.tvN2).Visibility = ViewStates.Gone;	
					row.FindViewById<ImageView> (Resource.Id.lvImage1).SetImageResource (o.ImageId);
				} else {
					row.FindViewById<ImageView> (Resource.Id.lvImage1).Visibility = ViewStates.Gone;
					TextView tvN2 = row.FindViewById<TextView> (Resource.Id.tvN2);					
					tvN2.Text = o.Name;
					StaticAstroData.SetTextColor (tvN2);
				}
			}

			return row;
		}
	}
}
