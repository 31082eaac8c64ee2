using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// List adapter for the aspect settings screen. Row 0 is the second-orb option row; every later
    /// row shows one aspect from Aspect.ListAspect, so list position p maps to aspects[p - 1].
    /// </summary>
    public class AspectAdapter : BaseAdapter<Aspect>
    {
        private Activity act;
        private readonly List<Aspect> aspects = Aspect.ListAspect;
        private readonly IEnumerable<SkyInstance> planets = SkyInstance.Planets11;
        private bool isOrbSecond;
        private readonly int wh;
        private Color colorTxt;
        private Color colorBtn;

        public AspectAdapter(Activity context, bool isOrb2 = false)
        {
            act = context;
            // Icon size in pixels for 16 dp, e.g. 16 * 2.0 density gives 32 px.
            wh = Convert.ToInt32(16 * act.Resources.DisplayMetrics.Density);
            IsOrb2 = isOrb2;
            // The group flags are computed once here and never change, so each row hides a group's
            // section when no planet in Planets11 belongs to that group.
            ShowGroup1 = planets.Any(p => p.AspGroupNumber == 1);
            ShowGroup2 = planets.Any(p => p.AspGroupNumber == 2);
            ShowGroup3 = planets.Any(p => p.AspGroupNumber == 3);
            ShowGroup4 = planets.Any(p => p.AspGroupNumber == 4);
        }
        /// <summary>
        /// Setting this picks colours and planet icons for the first or second orb set. It must be
        /// set before rows are drawn, because GetView reads colorTxt, colorBtn and the PlanetGroup
        /// sequences directly.
        /// </summary>
        public bool IsOrb2
        {
            get => isOrbSecond; set
            {
                isOrbSecond = value;
                if (isOrbSecond)
                {
                    colorTxt = StaticAstroData.IsDarkMode ? Color.RoyalBlue : Color.Blue;
                    colorBtn = Color.Blue;

                    // These are lazy LINQ queries, so each SetImage call enumerates them again and
                    // decodes and scales new bitmaps for every row that is drawn.
                    PlanetGroup1 = planets.Where(p => p.AspGroupNumber == 1).
                                       Select(b => Bitmap.CreateScaledBitmap(BitmapFactory.DecodeResource(act.Resources, b.ResourceId2), wh, wh, false));
                    PlanetGroup2 = planets.Where(p => p.AspGroupNumber == 2).
                                       Select(b => Bitmap.CreateScaledBitmap(BitmapFactory.DecodeResource(act.Resources, b.ResourceId2), wh, wh, false));
                    PlanetGroup3 = planets.Where(p => p.AspGroupNumber == 3).
                                       Select(b => Bitmap.CreateScaledBitmap(BitmapFactory.DecodeResource(act.Resources, b.ResourceId2), wh, wh, false));
                    PlanetGroup4 = planets.Where(p => p.AspGroupNumber == 4).
                                       Select(b => Bitmap.CreateScaledBitmap(BitmapFactory.DecodeResource(act.Resources, b.ResourceId2), wh, wh, false));
                }
                else
                {
                    // Outside second-orb mode, text and buttons share one colour that follows dark
                    // mode.
                    colorTxt = colorBtn = StaticAstroData.IsDarkMode ? Color.White : Color.Black;

                    // The first orb set uses GetResourceId() for its icons, while the second set
                    // uses ResourceId2.
                    PlanetGroup1 = planets.Where(p => p.AspGroupNumber == 1).
                                       Select(b => Bitmap.CreateScaledBitmap(BitmapFactory.DecodeResource(act.Resources, b.GetResourceId()), wh, wh, false));
                    PlanetGroup2 = planets.Where(p => p.AspGroupNumber == 2).
                                       Select(b => Bitmap.CreateScaledBitmap(BitmapFactory.DecodeResource(act.Resources, b.GetResourceId()), wh, wh, false));
                    PlanetGroup3 = planets.Where(p => p.AspGroupNumber == 3).
                                       Select(b => Bitmap.CreateScaledBitmap(BitmapFactory.DecodeResource(act.Resources, b.GetResourceId()), wh, wh, false));
                    PlanetGroup4 = planets.Where(p => p.AspGroupNumber == 4).
                                       Select(b => Bitmap.CreateScaledBitmap(BitmapFactory.DecodeResource(act.Resources, b.GetResourceId()), wh, wh, false));
                }
            }
        }

        public IEnumerable<Bitmap> PlanetGroup1 { get; private set; }
        public IEnumerable<Bitmap> PlanetGroup2 { get; private set; }
        public IEnumerable<Bitmap> PlanetGroup3 { get; private set; }
        public IEnumerable<Bitmap> PlanetGroup4 { get; private set; }
        public bool ShowGroup1 { get; private set; }
        public bool ShowGroup2 { get; private set; }
        public bool ShowGroup3 { get; private set; }
        public bool ShowGroup4 { get; private set; }

        /// <summary>
        /// The id is the position, so the orb row has id 0 and aspect rows are shifted by one from
        /// their index in aspects.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// The indexer skips the orb row that GetView puts at position 0, so that row has no aspect.
        /// </summary>
        public override Aspect this[int position] => position > 0 ? aspects[position - 1] : null;

        /// <summary>
        /// One extra row for the orb option at position 0.
        /// </summary>
        public override int Count => aspects.Count + 1;

        /// <summary>
        /// All orb adjust buttons and the second-orb checkbox only show the full-version message.
        /// Orb values are never changed here.
        /// </summary>
        private void ShowAdvertOrb(object sender, EventArgs e)
        {
            StaticAstroData.ShowMessage(act, act.GetString(Resource.String.desription_OrbsParallels), true);
        }
        /// <summary>
        /// convertView is ignored and a new row is inflated on every call. Click and CheckedChange
        /// handlers are attached to fresh views, so they do not pile up on the same view.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view;
            if (position > 0)
            {
                var aspect = aspects[position - 1];
                view = act.LayoutInflater.Inflate(Resource.Layout.rowAspect, null);
                var rb0 = view.FindViewById<RadioButton>(Resource.Id.rb_mins);
                // Checked is set before the handler is attached, so setting the initial state does
                // not write back to aspect.Active.
                rb0.Checked = aspect.Active == 0;
                rb0.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    // Only the button that becomes checked writes its value; the unchecking event
                    // from the previous button is ignored. Active holds 0 to 3, one value per
                    // radio button.
                    if (e.IsChecked)
                    {
                        aspect.Active = 0;
                    }
                };
                var rb1 = view.FindViewById<RadioButton>(Resource.Id.rb_90mins);
                rb1.Checked = aspect.Active == 1;
                rb1.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    if (e.IsChecked)
                    {
                        aspect.Active = 1;
                    }
                };
                var rb2 = view.FindViewById<RadioButton>(Resource.Id.rb_60mins);
                rb2.Checked = aspect.Active == 2;
                rb2.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    if(e.IsChecked)
                        aspect.Active = 2;
                };
                var rb3 = view.FindViewById<RadioButton>(Resource.Id.rb_30mins);
                rb3.Checked = aspect.Active == 3;
                rb3.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    if (e.IsChecked)
                        aspect.Active = 3;
                };
                view.FindViewById<TextView>(Resource.Id.tv_angle).Text = aspect.NameAngle;
                // A positive ResourceId means the aspect has an image. Otherwise its Symvol text
                // is shown in the aspect's paint colour.
                if (aspect.ResourceId > 0)
                {
                    view.FindViewById<ImageView>(Resource.Id.iv_aspect).SetImageResource(aspect.ResourceId);
                    view.FindViewById<TextView>(Resource.Id.tv_aspsym).Visibility = ViewStates.Gone;
                }
                else
                {
                    view.FindViewById<ImageView>(Resource.Id.iv_aspect).Visibility = ViewStates.Gone;
                    var tv = view.FindViewById<TextView>(Resource.Id.tv_aspsym);
                    tv.Text = aspect.Symvol;
                    tv.SetTextColor(aspect.PaintInst.Color);
                }
                var tvdel = view.FindViewById<TextView>(Resource.Id.tv_delta);
                var tvddel = view.FindViewById<TextView>(Resource.Id.tv_deltadelta);
                var btnm5 = view.FindViewById<Button>(Resource.Id.btn_m5);
                var btnp5 = view.FindViewById<Button>(Resource.Id.btn_p5);
                var btnmm5 = view.FindViewById<Button>(Resource.Id.btn_mm5);
                var btnmp5 = view.FindViewById<Button>(Resource.Id.btn_mp5);
                tvdel.SetTextColor(colorTxt);
                tvddel.SetTextColor(colorTxt);
                btnm5.SetTextColor(colorBtn);
                btnp5.SetTextColor(colorBtn);
                btnmm5.SetTextColor(colorBtn);
                btnmp5.SetTextColor(colorBtn);
                btnm5.Click += ShowAdvertOrb;
                btnp5.Click += ShowAdvertOrb;
                btnmm5.Click += ShowAdvertOrb;
                btnmp5.Click += ShowAdvertOrb;

                // The general orb shows Delta or Delta2 depending on the orb set.
                if (isOrbSecond)
                {
                    tvddel.Text = aspect.Delta2.ToString();
                }
                else
                {
                    tvddel.Text = aspect.Delta.ToString();
                }
                if (ShowGroup1)
                {
                    var ll = view.FindViewById<LinearLayout>(Resource.Id.linLay1);
                    var tvp1 = view.FindViewById<TextView>(Resource.Id.tv_delta_d);
                    var tvpp1 = view.FindViewById<TextView>(Resource.Id.tv_deltadelta_d);
                    var btnp1m5 = view.FindViewById<Button>(Resource.Id.btn_md5);
                    var btnp1p5 = view.FindViewById<Button>(Resource.Id.btn_pd5);
                    var btnp1mm5 = view.FindViewById<Button>(Resource.Id.btn_md15);
                    var btnp1mp5 = view.FindViewById<Button>(Resource.Id.btn_pd15);
                    tvp1.SetTextColor(colorTxt);
                    tvpp1.SetTextColor(colorTxt);
                    btnp1m5.SetTextColor(colorBtn);
                    btnp1p5.SetTextColor(colorBtn);
                    btnp1mm5.SetTextColor(colorBtn);
                    btnp1mp5.SetTextColor(colorBtn);
                    SetImage(ll, PlanetGroup1);
                    btnp1m5.Click += ShowAdvertOrb;
                    btnp1p5.Click += ShowAdvertOrb;
                    btnp1mm5.Click += ShowAdvertOrb;
                    btnp1mp5.Click += ShowAdvertOrb;
                    // Group 1 shows the DeltaSv values, while groups 2 to 4 reuse the general
                    // Delta values.
                    if (isOrbSecond)
                    {
                        tvpp1.Text = aspect.DeltaSv2.ToString();
                    }
                    else
                    {
                        tvpp1.Text = aspect.DeltaSv.ToString();
                    }
                }
                else
                {
                    // The outer container, not linLay1, is hidden, so the whole group section
                    // collapses.
                    view.FindViewById<LinearLayout>(Resource.Id.linLay1_0).Visibility = ViewStates.Gone;
                }
                if (ShowGroup2)
                {
                    var ll = view.FindViewById<LinearLayout>(Resource.Id.linLay2);
                    var tvp2 = view.FindViewById<TextView>(Resource.Id.tv_delta_d1);
                    var tvpp2 = view.FindViewById<TextView>(Resource.Id.tv_deltadelta_d1);
                    var btnp2m5 = view.FindViewById<Button>(Resource.Id.btn_md1_5);
                    var btnp2p5 = view.FindViewById<Button>(Resource.Id.btn_pd1_5);
                    var btnp2mm5 = view.FindViewById<Button>(Resource.Id.btn_md1_15);
                    var btnp2mp5 = view.FindViewById<Button>(Resource.Id.btn_pd1_15);
                    tvp2.SetTextColor(colorTxt);
                    tvpp2.SetTextColor(colorTxt);
                    btnp2m5.SetTextColor(colorBtn);
                    btnp2p5.SetTextColor(colorBtn);
                    btnp2mm5.SetTextColor(colorBtn);
                    btnp2mp5.SetTextColor(colorBtn);
                    SetImage(ll, PlanetGroup2);
                    btnp2m5.Click += ShowAdvertOrb;
                    btnp2p5.Click += ShowAdvertOrb;
                    btnp2mm5.Click += ShowAdvertOrb;
                    btnp2mp5.Click += ShowAdvertOrb;
                    if (isOrbSecond)
                    {
                        tvpp2.Text = aspect.Delta2.ToString();
                    }
                    else
                    {
                        tvpp2.Text = aspect.Delta.ToString();
                    }
                }
                else
                {
                    view.FindViewById<LinearLayout>(Resource.Id.linLay2_0).Visibility = ViewStates.Gone;
                }
                if (ShowGroup3)
                {
                    var ll = view.FindViewById<LinearLayout>(Resource.Id.linLay3);
                    var tvp3 = view.FindViewById<TextView>(Resource.Id.tv_delta_d2);
                    var tvpp3 = view.FindViewById<TextView>(Resource.Id.tv_deltadelta_d2);
                    var btnp3m5 = view.FindViewById<Button>(Resource.Id.btn_md2_5);
                    var btnp3p5 = view.FindViewById<Button>(Resource.Id.btn_pd2_5);
                    var btnp3mm5 = view.FindViewById<Button>(Resource.Id.btn_md2_15);
                    var btnp3mp5 = view.FindViewById<Button>(Resource.Id.btn_pd2_15);
                    tvp3.SetTextColor(colorTxt);
                    tvpp3.SetTextColor(colorTxt);
                    btnp3m5.SetTextColor(colorBtn);
                    btnp3p5.SetTextColor(colorBtn);
                    btnp3mm5.SetTextColor(colorBtn);
                    btnp3mp5.SetTextColor(colorBtn);
                    SetImage(ll, PlanetGroup3);
                    btnp3m5.Click += ShowAdvertOrb;
                    btnp3p5.Click += ShowAdvertOrb;
                    btnp3mm5.Click += ShowAdvertOrb;
                    btnp3mp5.Click += ShowAdvertOrb;
                    if (isOrbSecond)
                    {
                        tvpp3.Text = aspect.Delta2.ToString();
                    }
                    else
                    {
                        tvpp3.Text = aspect.Delta.ToString();
                    }
                }
                else
                {
                    view.FindViewById<LinearLayout>(Resource.Id.linLay3_0).Visibility = ViewStates.Gone;
                }
                if (ShowGroup4)
                {
                    var ll = view.FindViewById<LinearLayout>(Resource.Id.linLay4);
                    var tvp4 = view.FindViewById<TextView>(Resource.Id.tv_delta_d3);
                    var tvpp4 = view.FindViewById<TextView>(Resource.Id.tv_deltadelta_d3);
                    var btnp4m5 = view.FindViewById<Button>(Resource.Id.btn_md3_5);
                    var btnp4p5 = view.FindViewById<Button>(Resource.Id.btn_pd3_5);
                    var btnp4mm5 = view.FindViewById<Button>(Resource.Id.btn_md3_15);
                    var btnp4mp5 = view.FindViewById<Button>(Resource.Id.btn_pd3_15);
                    tvp4.SetTextColor(colorTxt);
                    tvpp4.SetTextColor(colorTxt);
                    btnp4m5.SetTextColor(colorBtn);
                    btnp4p5.SetTextColor(colorBtn);
                    btnp4mm5.SetTextColor(colorBtn);
                    btnp4mp5.SetTextColor(colorBtn);
                    SetImage(ll, PlanetGroup4);
                    btnp4m5.Click += ShowAdvertOrb;
                    btnp4p5.Click += ShowAdvertOrb;
                    btnp4mm5.Click += ShowAdvertOrb;
                    btnp4mp5.Click += ShowAdvertOrb;
                    if (isOrbSecond)
                    {
                        tvpp4.Text = aspect.Delta2.ToString();
                    }
                    else
                    {
                        tvpp4.Text = aspect.Delta.ToString();
                    }
                }
                else
                {
                    view.FindViewById<LinearLayout>(Resource.Id.linLay4_0).Visibility = ViewStates.Gone;
                }
            }
            else
            {
                // The checkbox state is not stored, and the whole list is redrawn after every
                // change.
                view = act.LayoutInflater.Inflate(Resource.Layout.rowOrb, null);
                var isOrbChk = view.FindViewById<CheckBox>(Resource.Id.cb_orb_check);
                isOrbChk.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    if (e.IsChecked)
                    {
                        // The event args are passed on only to match the handler signature;
                        // ShowAdvertOrb ignores both arguments.
                        ShowAdvertOrb(null, e);
                    }
                    NotifyDataSetChanged();
                };
            }

            return view;
        }
        /// <summary>
        /// Appends one ImageView per bitmap. It relies on each row being freshly inflated, because
        /// a reused row would gain duplicate icons.
        /// </summary>
        private void SetImage(LinearLayout ll, IEnumerable<Bitmap> bitmaps)
        {
            foreach (var b in bitmaps)
            {
                var iv = new ImageView(act);
                iv.SetImageBitmap(b);
                ll.AddView(iv);
            }
        }
    }
}
