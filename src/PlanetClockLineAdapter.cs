using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace AstrologicalChartsFree {
    /// <summary>
    /// Adapter for the planetary-hours table: lines with no Number are day header lines, the rest
    /// are hour rows.
    /// </summary>
    public class PlanetClockLineAdapter : BaseAdapter<PlanetClockLine> {

        List<PlanetClockLine> lines;
        Activity act;
        private int currentLine;

        /// <summary>
        /// Views are cached by position and convertView is ignored, so each row keeps its own
        /// layout and highlight.
        /// </summary>
        private Dictionary<int, View> dictViews = new Dictionary<int, View>();

        public PlanetClockLineAdapter(Activity context, List<PlanetClockLine> items, int current) : base() {
            this.act = context;
            this.lines = items;
            this.currentLine = current;
        }

        public override long GetItemId(int position) {
            return position;
        }
        public override PlanetClockLine this[int position] {
            get { return lines[position]; }
        }
        public override int Count {
            get { return lines.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent) {
            if (dictViews.ContainsKey(position)) {
                return dictViews[position];
            }
            else {
                var line = lines[position];

                // Header lines use a plain one-line layout with a shaded background that marks the
                // start of a day.
                if (string.IsNullOrEmpty(line.Number)) {
                    View view_gatherer = act.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem1, null);
                    view_gatherer.FindViewById<TextView>(Android.Resource.Id.Text1).Text = line.Time;
                    if (StaticAstroData.IsDarkMode) {
                        view_gatherer.SetBackgroundColor(Color.DarkGray);
                    }
                    else {
                        view_gatherer.SetBackgroundColor(Color.LightGray);
                    }

                    dictViews.Add(position, view_gatherer);
                    return view_gatherer;
                }
                else {
                    View view = act.LayoutInflater.Inflate(Resource.Layout.planetClockLineLayout, null);

                    view.FindViewById<TextView>(Resource.Id.tvClockNumber).Text = line.Number;
                    view.FindViewById<TextView>(Resource.Id.tvClockPlanet).Text = line.Planet;
                    view.FindViewById<TextView>(Resource.Id.tvClockTime).Text = line.Time;

                    // Only the current hour row is highlighted, and because the view is cached the
                    // highlight is set only once.
                    if (position == currentLine) {
                        if (StaticAstroData.IsDarkMode) {
                            view.SetBackgroundColor(Color.Gray);
                        }
                        else {
                            view.SetBackgroundColor(Color.Yellow);
                        }
                    }

                    dictViews.Add(position, view);
                    return view;

                }
            }
        }
    }
}
