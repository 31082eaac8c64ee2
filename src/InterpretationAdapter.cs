using Android.App;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using Uri = Android.Net.Uri;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Adapter that builds each row once and keeps it, so rows are never recycled and every row
    /// stays alive for the adapter's lifetime.
    /// </summary>
    public class InterpretationAdapter : BaseAdapter<Interpretation>
    {
        List<Interpretation> lines;
        Activity act;
        Color backgoundColor;
        Color selectedColor;
        Android.Net.Uri uriMy =
            Android.Net.Uri.Parse("https://play.google.com/store/apps/developer?id=example-developer");
        /// <summary>
        /// Row views cached by position; GetView builds the rows before a position first, so index N
        /// holds the row for position N.
        /// </summary>
        List<View> views = new List<View>();
        public InterpretationAdapter(Activity context,List<Interpretation> items)
            : base()
        {
            act = context;
            lines = items;
            if (StaticAstroData.IsDarkMode)
            {
                backgoundColor = Color.Black;
                selectedColor = Color.ParseColor("#303030");
            }
            else
            {
                backgoundColor = Color.White;
                selectedColor = Color.ParseColor("#ffeeeeee");
            }
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override Interpretation this[int position]
        {
            get { return lines[position]; }
        }
        public override int Count
        {
            get { return lines.Count; }
        }
        /// <summary>
        /// Resets every built row, then highlights one; the position must already have a built row
        /// or the index throws.
        /// </summary>
        public void SetSelection(int position) {
            foreach (View v in views)
            {
                v.SetBackgroundColor(backgoundColor);
            }
            views[position].SetBackgroundColor(selectedColor);
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Returns the cached row and ignores convertView, so handlers are attached only once
            // per row.
            if (views.Count > position)
            {
                return views[position];
            }
            while (views.Count < position)
                GetView(views.Count, null, parent);
            var line = lines[position];
            var view = act.LayoutInflater.Inflate(Resource.Layout.InterpretationLine,null);
            view.SetBackgroundColor(backgoundColor);
            var tvTitle = view.FindViewById<TextView>(Resource.Id.tvInterpLineTitle);
            var tvDescr = view.FindViewById<TextView>(Resource.Id.tvInterpLineDescription);
            // Empty description hides the text; descriptions of 25 characters or fewer, unless a
            // personal note, are shown underlined and open the store page.
            if (String.IsNullOrEmpty(line.Description))
            {
                tvDescr.Visibility = ViewStates.Gone;
            }
            else if (line.Description.Length > 25 || line is MyInterpretation)
            {
                tvDescr.Text = line.Description;
            }
            else
            {                
                    SpannableString content = new SpannableString(line.Description);
                    content.SetSpan(new UnderlineSpan(), 0, line.Description.Length, 0);
                tvDescr.TextFormatted = content;
                tvDescr.Click += GoToBuy;
            }
            // Only entries with an Id get a search link on tap and note editing on long press.
            if (String.IsNullOrEmpty(line.Id))
            {
                tvTitle.Text = line.Title;
            }
            else
            {
                SpannableString content = new SpannableString(line.Title);
                content.SetSpan(new UnderlineSpan(), 0, line.Title.Length,0);
                tvTitle.TextFormatted = content;
                tvTitle.Click += (a, b) =>
                {
                    StaticAstroData.GoToSearchLink(act, line.Title);
                };
                tvTitle.LongClick += (a, b) => {
                    // Type 0 is the default; a personal note keeps its own type, a transit gives 1
                    // and a synastry 2, with later checks winning.
                    int type = 0;
                    if (line is MyInterpretation)
                    {
                        type = (line as MyInterpretation).Type;
                    }
                    if (line is InterpTransit)
                    {
                        type = 1;
                    }
                    if (line is InterpSynastry)
                    {
                        type = 2;
                    }
                    // The edit screen reads these static fields, so they must be set before it
                    // starts.
                    MyInterpActivity.TypeInterp = type;
                    MyInterpActivity.IdInterp = line.Id;
                    MyInterpActivity.TitleInterp = line.Title;
                    // Passes this row's description view so the saved note can be shown in place.
                    MyInterpretationSaveActivity.TextDescription = tvDescr;
                    act.StartActivity(typeof(MyInterpretationSaveActivity));
                };
            }
            views.Add(view);
            return view;
        }
        void GoToBuy(object sender, EventArgs e)
        {
            act.StartActivity(new Android.Content.Intent(Android.Content.Intent.ActionView, uriMy));
        }
    }
}
