using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Environment = System.Environment;

namespace AstrologicalChartsFree
{
	/// <summary>
	/// Keeps one view per position in dictViews instead of recycling convertView, so SetSelection
	/// can recolor rows already shown.
	/// </summary>
	public class NatalAdapter : BaseAdapter<Natal>
	{		
		List<Natal> natals;
        Dictionary<int, View> dictViews = new Dictionary<int, View>();
		Activity act;
        public static readonly string PhotoFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        public Dictionary<int, View> DictViews {
            get { return dictViews; }
        }

        int selectedIndex;
        public int SelectedIndex { 
            get { return selectedIndex; } 
        }

        Color backgroundColor;
        Color selectionColor;

		public NatalAdapter (Activity context, List<Natal> items) : base ()
		{
			this.act = context;
			this.natals = items;
		    if (StaticAstroData.IsDarkMode)
		    {
		        backgroundColor = Color.Black;
		        selectionColor = Color.DarkGray;
		    }
		    else
		    {
                backgroundColor = Color.White;
		        selectionColor = Color.Yellow;
		    }
		}

        /// <summary>
        /// Repaints every kept view with the background, then highlights row n if it is built; rows
        /// built later get their color in GetView.
        /// </summary>
        public void SetSelection(int n)
        {
            selectedIndex = n;
            if (dictViews.Any())
            {
                foreach (KeyValuePair<int, View> view in dictViews)
                {
                    view.Value.SetBackgroundColor(backgroundColor);
                }
                if (dictViews.ContainsKey(n))
                {
                    dictViews[n].SetBackgroundColor(selectionColor);
                }
            }
        }

        /// <summary>
        /// Kept views are cleared before NotifyDataSetChanged so GetView builds fresh rows for the
        /// new list, and are disposed only afterwards.
        /// </summary>
        public void ApplyDataSetChange(List<Natal> items)
        {
            natals = items;
            var vie = dictViews.Select(s => s.Value).ToList();
            dictViews.Clear();
            NotifyDataSetChanged();
            foreach (var v in vie)
            {
                v.Dispose();
            }

        }

		/// <summary>
		/// The id is just the position, so it says nothing about which person a row holds.
		/// </summary>
		public override long GetItemId (int position)
		{
			return position;	
		}

		public override Natal this [int position] {
			get { return natals [position];}
		}

		public override int Count {
			get { return natals.Count; }
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{		
            // A cached row is returned as is, even if its data has changed, until
            // ApplyDataSetChange clears the cache.
            if (dictViews.ContainsKey(position)) return dictViews[position];
		    var n = natals[position];

            View view = act.LayoutInflater.Inflate(Resource.Layout.Item_natal, null);
            ImageView ivZ = view.FindViewById<ImageView>(Resource.Id.imageView3);
            ImageView iv = view.FindViewById<ImageView>(Resource.Id.imageView2);

            // A photo is shown only when the path yields a URI; otherwise the zodiac sign, and
            // with no sign both images are hidden.
            if (!String.IsNullOrEmpty(n.PhotoPath))
            {
                var uri = n.PhotoFileUri;
                if (uri == null)
                {
                    Zodiac z = n.NatalZodiac;
                    iv.Visibility = ViewStates.Gone;
                    if (z != null)
                    {
                        ivZ.SetImageResource(z.ResourceId);
                    }
                    else
                    {
                        ivZ.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    ivZ.Visibility = ViewStates.Gone;
                    iv.SetImageURI(uri);
                }
            }
            else
            {
                Zodiac z = n.NatalZodiac;
                iv.Visibility = ViewStates.Gone;
                if (z != null)
                {
                    ivZ.SetImageResource(z.ResourceId);
                }
                else
                {
                    ivZ.Visibility = ViewStates.Gone;
                }
            }

            view.FindViewById<TextView>(Resource.Id.textView2).Text = n.Name;
            view.FindViewById<TextView>(Resource.Id.textView1).Text = StaticAstroData.ToStringDateWeekTime(n.DateTimeValue);

		    if (position == selectedIndex)
		    {
                view.SetBackgroundColor(selectionColor);
		    }
            else
            {
                view.SetBackgroundColor(backgroundColor);
            }

            dictViews.Add(position, view);
            return view;
		}
	}

    /// <summary>
    /// Search results are built anew on every call with no cache or highlight, since the list
    /// changes as the user types.
    /// </summary>
    public class NatalSearchAdapter : BaseAdapter<Natal>
    {
        public List<Natal> Natals {
            get;
            private set;
        }

        Activity act;
        Color backgroundColor;

        public NatalSearchAdapter(Activity context, List<Natal> items) : base()
        {
            this.act = context;
            this.Natals = items;
            if (StaticAstroData.IsDarkMode)
            {
                backgroundColor = Color.Black;
            }
            else
            {
                backgroundColor = Color.White;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Natal this[int position]
        {
            get { return Natals[position]; }
        }

        public override int Count
        {
            get { return Natals.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Natal n = Natals[position];
            View view = act.LayoutInflater.Inflate(Resource.Layout.Item_natal, null);
            ImageView iz = view.FindViewById<ImageView>(Resource.Id.imageView3);
            ImageView im = view.FindViewById<ImageView>(Resource.Id.imageView2);

            if (!String.IsNullOrEmpty(n.PhotoPath))
            {
                var uri = n.PhotoFileUri;
                if (uri == null)
                {
                    Zodiac z = n.NatalZodiac;
                    im.Visibility = ViewStates.Gone;
                    if (z != null)
                    {
                        iz.SetImageResource(z.ResourceId);
                    }
                    else
                    {
                        iz.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    iz.Visibility = ViewStates.Gone;
                    im.SetImageURI(uri);
                }
            }
            else
            {
                Zodiac z = n.NatalZodiac;
                im.Visibility = ViewStates.Gone;
                if (z != null)
                {
                    iz.SetImageResource(z.ResourceId);
                }
                else
                {
                    iz.Visibility = ViewStates.Gone;
                }
            }

            view.SetBackgroundColor(backgroundColor);

            view.FindViewById<TextView>(Resource.Id.textView2).Text = n.Name;
            view.FindViewById<TextView>(Resource.Id.textView1).Text = StaticAstroData.ToStringDateWeekTime(n.DateTimeValue);
            return view;        
        }

	}
}
