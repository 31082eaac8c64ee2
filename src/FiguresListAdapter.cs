using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Adapter for the figure list. Each row view is built once per position and cached, so
    /// convertView is never reused.
    /// </summary>
    public class FiguresListAdapter : BaseAdapter<AspectFigure>
    {
        private List<AspectFigure> lines;
        private Activity act;
        private int size;
        private Color backgroundColor;
        private Color selectColor;
        List<View> views = new List<View>();

        public FiguresListAdapter(Activity context, List<AspectFigure> items)
        {
            this.act = context;
            this.lines = items;
            // Figure drawing side is two thirds of FigureSize, e.g. 300 - 300/3 = 200 with integer
            // division.
            size = StaticAstroData.FigureSize - StaticAstroData.FigureSize / 3;
            if (StaticAstroData.IsDarkMode)
            {
                backgroundColor = Color.Black;
                selectColor = Color.DarkGray;
            }
            else
            {
                backgroundColor = Color.White;
                selectColor = Color.LightGray;
            }
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override AspectFigure this[int position]
        {
            get { return lines[position]; }
        }
        public override int Count
        {
            get { return lines.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Returns the cached view for any position already built; the rows before a position
            // are built first, so each row is cached at its own position.
            if(views.Count > position)
            {
                return views[position];
            }
            while (views.Count < position)
                GetView(views.Count, null, parent);
            AspectFigure item = lines[position];

            View view = act.LayoutInflater.Inflate(Resource.Layout.aspectFigureRow, null);
            view.SetBackgroundColor(backgroundColor);

            TextView tvName = view.FindViewById<TextView>(Resource.Id.tvFigureName);
            tvName.Text = item.Name;

            var tvInterp = view.FindViewById<TextView>(Resource.Id.tvFigureInterp);
            tvInterp.Text = item.InterpretationText;
            // Hides the interpretation line when the figure's text is empty or not shown, so it
            // takes no space.
            if (string.IsNullOrEmpty(tvInterp.Text))
                tvInterp.Visibility = ViewStates.Gone;

            var ll = view.FindViewById<LinearLayout>(Resource.Id.llPlanets);
            foreach(var pl in item.PlanetsInfo)
            {
                var tvPlanet = new TextView(act);
                tvPlanet.SetTextSize(Android.Util.ComplexUnitType.Dip, 18);
                tvPlanet.SetTextColor(Color.Gray);
                tvPlanet.Text = pl;
                ll.AddView(tvPlanet);
            }

            var lst = view.FindViewById<LinearLayout>(Resource.Id.llListAspects);

            // The drawing is added only when the figure has aspect lines; without them the
            // llFigures layout stays empty.
            if(item.ListAsp != null)
            {
                var layout = view.FindViewById<LinearLayout>(Resource.Id.llFigures);
                AspectFigureView aspView = new AspectFigureView(act, item.ListAsp);
                aspView.LayoutParameters = new ViewGroup.LayoutParams(size, size);
                layout.AddView(aspView);
            }

            // Row views for this figure only. The click handler uses their positions to find the
            // matching RowAspectInfo, so rows must be added in the same order as ListRowAspInfo.
            List<View> listView = new List<View>();
            foreach (var rowInfo in item.ListRowAspInfo)
            {
                var rowView = act.LayoutInflater.Inflate(Resource.Layout.rowAspectFigure, null);
                var ii_1 = rowView.FindViewById<ImageView>(Resource.Id.ivPlanet1);
                ii_1.SetImageResource(rowInfo.ResObject1);
                InfoResult zod_1 = rowInfo.Instance1.Value.ToDegreeMinuteZod();
                var tvD_1 = rowView.FindViewById<TextView>(Resource.Id.tvDeg1);
                tvD_1.Text = zod_1.Value;
                var zi_1 = rowView.FindViewById<ImageView>(Resource.Id.ivZodiac1);
                zi_1.SetImageResource(zod_1.Zod.ResourceId);
                var iasp = rowView.FindViewById<ImageView>(Resource.Id.ivAspectSymbol);
                iasp.SetImageResource(rowInfo.AspectSymvol);
                var tvAspVal = rowView.FindViewById<TextView>(Resource.Id.tvAspectValue);
                tvAspVal.Text = rowInfo.AspectValue;
                var ii_2 = rowView.FindViewById<ImageView>(Resource.Id.ivPlanet2);
                ii_2.SetImageResource(rowInfo.ResObject2);
                var tvdate = rowView.FindViewById<TextView>(Resource.Id.tvAspDate);
                tvdate.Text = rowInfo.DateWork;

                lst.AddView(rowView);
                listView.Add(rowView);
                rowView.Click += (sender, e) =>
                {
                    // Clears the highlight on every row of this figure before marking the tapped
                    // one, so only one row is selected.
                    foreach (var bd in listView)
                    {
                        bd.SetBackgroundColor(backgroundColor);
                    }
                    var v = sender as View;
                    if(v != null)
                    {
                        int n = listView.IndexOf(v);
                        v.SetBackgroundColor(selectColor);
                        RowAspectInfo selRow = item.ListRowAspInfo[n];
                        if (selRow.AllowInterp)
                        {
                            // Passes the selection to the interpretations screen through static
                            // fields, which must be set before StartActivity.
                            InterpretationsActivity.ListIdTitle = selRow.GetIdsList();
                            InterpretationsActivity.SelectedObject = selRow;
                            InterpretationsActivity.ListObjects = item.ListRowAspInfo.Select<RowAspectInfo, IGetIdsList>(s => s).ToList<IGetIdsList>();
                            act.StartActivity(typeof(InterpretationsActivity));
                        }
                        else
                        {
                            Toast.MakeText(act, act.GetString(Resource.String.txtNotExist), ToastLength.Long).Show();
                        }
                    }
                };
            }
            // The rows before it were built first, so the new view is appended at its position.
            views.Add(view);
            return view;
        }
    }
    public class AspectFigure
    {
        public string Id { get; private set; }
        public string Name { get; private set; }
        public string Type { get; private set; }
        public bool InterpVisible { get; set; }
        public bool ListVisible { get; private set; }
        public string InterpText { get; private set; }
        /// <summary>
        /// Returns an empty string when InterpVisible is false, so the adapter hides the text line.
        /// </summary>
        public string InterpretationText
        {
            get
            {
                if (InterpVisible)
                    return InterpText;
                return string.Empty;
            }
        }
        static string dash = "-";
        static string sp = " ";

        /// <summary>
        /// A figure of the given type from its aspects and planets. The Id is the type with the
        /// planets in enum order, so a figure found from several of its aspects gets one Id. The
        /// text shared by every figure of a type is looked up in the natal interpretations by the
        /// type.
        /// </summary>
        public AspectFigure(string type, int nameResId, List<AspectInfoPlanetNatal> asps, List<Planet> planets, bool listVisible)
        {
            Type = type;
            Name = Application.Context.GetString(nameResId);
            ListAsp = asps;
            Planets = planets;
            ListVisible = listVisible;
            Id = planets == null ? type : type + sp + string.Join(dash, planets.OrderBy(p => p));
            ListRowAspInfo = asps == null ? new List<RowAspectInfo>() : asps.Select(a => a.GetVisualisation(null)).ToList();
            PlanetsInfo = new List<string>();
            if (planets != null)
            {
                foreach (Planet p in planets)
                {
                    SkyInstance inst = SkyInstance.DictInst[p];
                    InfoResult ir = StaticAstroData.ToDegreeMinuteZod(inst.Value);
                    PlanetsInfo.Add(inst.SkyInstanceName + sp + ir.Value + sp + ir.Zod.NameShow);
                }
            }
            var interp = StaticAstroData.InterpDc.GetInterpretations(new IdTitle(type, Name));
            InterpText = interp != null && interp.Any() ? interp[0].Description : string.Empty;
        }

        public List<Planet> Planets { get; private set; }
        public List<string> PlanetsInfo { get; private set; }
        public List<AspectInfoPlanetNatal> ListAsp { get; private set; }
        public List<RowAspectInfo> ListRowAspInfo { get; private set; }
        public RowAspectInfo SelectedAspectRow { get; set; }
    }

    public class AspectFigureView : View
    {
        private List<AspectInfoPlanetNatal> aspectList;

        public AspectFigureView(Context context, List<AspectInfoPlanetNatal> list) : base(context)
        {
            aspectList = list;
            if (StaticAstroData.IsDarkMode)
                SetBackgroundColor(Color.Black);
            else
                SetBackgroundColor(Color.White);
        }

        public override void Draw(Canvas canvas)
        {
            base.Draw(canvas);
            // Lines are scaled by 1/8 and shifted by FigureSize/6 so the chart coordinates fit the
            // smaller view. For example, with FigureSize 300, a point at 400 becomes 400/8 - 50 =
            // 0.
            int wd = StaticAstroData.FigureSize/6;
            foreach(var item in aspectList)
            {
                Paint paint = new Paint();
                paint.SetStyle(Paint.Style.Stroke);
                paint.Color = item.AspectPart.AspectWork.PaintInst.Color;

                // Strokes are drawn twice as thick as the source paint so they stay visible at the
                // reduced scale.
                paint.StrokeWidth = item.AspectPart.AspectWork.PaintInst.StrokeWidth * 2;
                canvas.DrawLine(item.X1 / 8f - wd, item.Y1 / 8f - wd, item.X2 / 8f - wd, item.Y2 / 8f - wd, paint);
            }
        }
    }
}
