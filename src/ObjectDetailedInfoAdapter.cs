using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsFree  {
    /// <summary>
    /// Adapter for the planet rows of one chart; it builds each row view once and keeps it, so
    /// selection colors survive scrolling.
    /// </summary>
    public class ObjectDetailedInfoAdapter : BaseAdapter<ObjectDetailedInfo> {
        private List<ObjectDetailedInfo> _Objects;
        public List<ObjectDetailedInfo> Objects { 
            get {
                return _Objects;
            }
        }

        /// <summary>
        /// One view per position, filled in position order by GetView; SetSelection indexes into
        /// this list, so it relies on every row up to the tapped one having been built.
        /// </summary>
        private List<View> _Views = new List<View>();

        public List<View> Views {
            get {
                return _Views;
            }
        }

        /// <summary>
        /// -1 means nothing selected yet; SelectedObject then returns null.
        /// </summary>
        private int _SelectedIndex = -1;
        public int SelectedIndex {
            get {
                return _SelectedIndex;
            }
        }

        private Activity act;
        private bool isBlue = false;
        private Color backgroundColor;
        private Color selectColor;

        public ObjectDetailedInfoAdapter(Activity context, bool second = false, bool ordered = false) 
            : base() {
            act = context;
            isBlue = second;
            
            // ordered takes precedence over second: an ordered adapter always reads the first
            // chart, sorted by Value.
            if (ordered) {
                _Objects = SkyInstanceNameValue.ListInstanceUse.OrderBy(o => o.Value).Select(o => new ObjectDetailedInfo(o)).ToList();
            } 
            else if (second) {
                _Objects = SkyInstanceNameValue2.ListInstanceUse2.Select(o => new ObjectDetailedInfo(o)).ToList();
            }
            else {
                _Objects = SkyInstanceNameValue.ListInstanceUse.Select(o => new ObjectDetailedInfo(o)).ToList();
            }
            
            bool isDark = StaticAstroData.IsDarkMode;
            if (isDark) {
                backgroundColor = Android.Graphics.Color.Black;
                selectColor = Android.Graphics.Color.DarkGray;
            }
            else {
                backgroundColor = Android.Graphics.Color.White;
                selectColor = Android.Graphics.Color.LightGray;
            }
        }
        public override long GetItemId(int position) {
            return position;
        }
        public override ObjectDetailedInfo this[int position] {  
            get { return _Objects[position]; }
        }
        public override int Count {
            get { return _Objects.Count; }
        }

        /// <summary>
        /// Restores the old row's background before marking the new one, so at most one row shows
        /// the selection color.
        /// </summary>
        public void SetSelection(int index) {
            if (SelectedIndex > -1) {
                Views[SelectedIndex].SetBackgroundColor(backgroundColor);
            }

            var v = Views[index];
            v.SetBackgroundColor(selectColor);

            _SelectedIndex = index;

            // Every selection, including re-tapping the same row, opens the interpretation screen.
            GoToInterpretation();
        }

        private void GoToInterpretation() {
            ObjectDetailedInfo objInfo = SelectedObject;
            
            if (objInfo != null) {
                
                // The interpretation screen reads these static fields, so they must be set before
                // StartActivity.
                InterpretationsActivity.ListIdTitle = objInfo.GetIdsList();
                InterpretationsActivity.SelectedObject = objInfo;
                InterpretationsActivity.ListObjects = Objects.Select(s => (IGetIdsList)s).ToList();

                act.StartActivity(typeof(InterpretationsActivity));
            }
        }

        public ObjectDetailedInfo SelectedObject {
            get {
                if (SelectedIndex > -1) {
                    return _Objects[SelectedIndex];
                }
                else {
                    return null;
                }
            }
        }



        /// <summary>
        /// convertView is ignored: cached views are returned by position, and any missing rows before
        /// position are built first, because Views.Add appends rather than
        /// inserting at position.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent) {
            if (Views.Count > position) {
                return Views[position];
            }
            else {
                while (Views.Count < position) {
                    GetView(Views.Count, null, parent);
                }

                ObjectDetailedInfo obj = _Objects[position];

                View view = act.LayoutInflater.Inflate(Resource.Layout.objInfoItemLayout, null);
                view.SetBackgroundColor(backgroundColor);

                TextView spTv1 = view.FindViewById<TextView>(Resource.Id.tvObj);
                spTv1.Text = obj.Value;

                ImageView spIv1 = view.FindViewById<ImageView>(Resource.Id.ivObj);
                spIv1.SetImageResource(obj.PlanetResId);

                ImageView spIv2 = view.FindViewById<ImageView>(Resource.Id.ivZod);
                spIv2.SetImageResource(obj.ZodResId);

                TextView tv1 = view.FindViewById<TextView>(Resource.Id.tvValue);
                tv1.Text = obj.ValueFull;   

                TextView tv2 = view.FindViewById<TextView>(Resource.Id.tvHouse);
                tv2.Text = obj.HouseNumber;

                TextView tv3 = view.FindViewById<TextView>(Resource.Id.tvRetro);
                tv3.Text = obj.SymbolRs;
       
                TextView tv4Properties = view.FindViewById<TextView>(Resource.Id.tvZodiumState);
                tv4Properties.Text = obj.ZodState.Title;

                // Rows of the second chart are drawn in blue to tell them apart from the first.
                if (isBlue) {
                    StaticAstroData.SetTextBlue(spTv1);
                    StaticAstroData.SetTextBlue(tv1);
                    StaticAstroData.SetTextBlue(tv2);
                    StaticAstroData.SetTextBlue(tv3);
                    StaticAstroData.SetTextBlue(tv4Properties);
                }

                Views.Add(view);

                return view;
            }
        }
    }
}
