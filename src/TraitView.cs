using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
	/// <summary>
	/// Spinner adapter that shows each integer with a suffix appended, such as 60 with "°" shown as
	/// "60°".
	/// </summary>
	public class MaskedValueAdapter : BaseAdapter<string>
	{
		private Activity act;
		private List<string> items;

		public MaskedValueAdapter(Activity context, List<int> list, string mask)
		{
			this.act = context;
			this.items = list.Select(p => p + mask).ToList();
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override string this[int position]
		{
			get { return this.items[position]; }
		}

		public override int Count
		{
			get
			{
				return this.items.Count;
			}
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			string item = items[position];
			View view = convertView;
			// A recycled row is reused and only its text replaced.
			if (view == null)
				view = act.LayoutInflater.Inflate(Resource.Layout.SpinnerItem, null);
			view.FindViewById<TextView>(Resource.Id.spTextView).Text = item;
			return view;
		}
	}

	/// <summary>
	/// Items are "Asc", then the twelve zodiac symbols, then short house names, so positions 1..12
	/// are signs.
	/// </summary>
	public class ZodStartFromAdapter : BaseAdapter<string>
	{
		private Activity act;
		static List<string> items;

		static ZodStartFromAdapter()
		{
			items = new List<string>();
			items.Add("Asc");
			items.AddRange(Zodiac.zodiacs.Select(s => s.Symvol));
			items.AddRange(HouseSetting.ListHouseSettings.Select(s => s.HomeNameShort));
		}	
			
		public ZodStartFromAdapter(Activity context)
		{
			this.act = context;
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override string this[int position]
		{
			get { return items[position]; }
		}

		public override int Count
		{
			get
			{
				return items.Count;
			}
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			View view;
			// Sign rows show an image; position p uses zodiac p - 1 because position 0 is "Asc".
			if (position > 0 && position < 13)
			{
				view = this.act.LayoutInflater.Inflate(Resource.Layout.SpinnerZodItem, null);
				ImageView image = view.FindViewById<ImageView>(Resource.Id.spImageView);
				image.SetImageResource(Zodiac.zodiacs[position - 1].ResourceId);
			}
			else
			{
				view = this.act.LayoutInflater.Inflate(Resource.Layout.SpinnerItem, null);
				TextView text = view.FindViewById<TextView>(Resource.Id.spTextView);
				text.SetSingleLine();
				text.Text = items[position];
			}
			return view;
		}
	}
}
