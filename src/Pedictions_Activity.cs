using System;
using Android.App;
using Android.OS;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Util;

namespace AstrologicalChartsFree
{
    [Activity]
    public class PredictionDatesActivity : ThemeTextActBarActivity
    {
        private ProgressDialog dialog;
        private PredictionDateAdapter defaultAdapter;

        private Spinner spTransit;
        private Spinner spNatal;
        private Spinner spAspect;
        private ListView lv;
        private CheckBox chbOrderByPlanet;

        private List<PredictionFilterItem> itemsTransit;
        private List<PredictionFilterItem> itemsNatal;
        private List<PredictionFilterItem> itemsAspect;

        private IEnumerable<AspectDual> resultsAll;
        private IEnumerable<AspectDual> resultsSave;

        private bool noNatal;
        private bool isBackPressed;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            ActionBar.SetDisplayHomeAsUpEnabled(true);
            ActionBar.SetHomeButtonEnabled(true);
            ActionBar.Title = GetText(Resource.String.info_prediction);

            SetContentView(Resource.Layout.pedictions);
            spTransit = FindViewById<Spinner>(Resource.Id.spTransit);
            spNatal = FindViewById<Spinner>(Resource.Id.spNatal);
            spAspect = FindViewById<Spinner>(Resource.Id.spAspect);
            lv = FindViewById<ListView>(Resource.Id.listView1);
            var firstObj = new PredictionFilterItem();

            // Same condition as in DoCalcAsps: chart type 0 that is not natal, or type 3 with the
            // natal hidden, gives results that have no natal side.
            noNatal = !StaticAstroData.IsNatal && StaticAstroData.ChartTypes == 0 ||
                      (StaticAstroData.ChartTypes == 3 && StaticAstroData.HideNatalInReturnProgres);

            if (noNatal)
            {
                spNatal.Visibility = ViewStates.Gone;
                FindViewById<TextView>(Resource.Id.tv2).Visibility = ViewStates.Gone;
                // The natal spinner holds only the empty first item here, so its selection stays
                // at 0.
                itemsNatal = new List<PredictionFilterItem> { firstObj };
                itemsTransit = SkyInstanceNameValue.ListInstanceFullUse
                    .Select(s => new PredictionFilterItem(s))
                    .ToList();

                // Position 0 in every spinner is the empty item meaning "no filter"; AspectFilter
                // treats a selection greater than 0 as an active filter.
                itemsTransit.Insert(0, firstObj);
            }
            else
            {
                itemsTransit = SkyInstanceNameValue2.ListInstanceFullUse2
                    .Select(s => new PredictionFilterItem((SkyInstanceNameValue)s))
                    .ToList();

                if (StaticAstroData.ChartTypes == 6)
                {
                    //дирекции
                    itemsTransit.AddRange(HouseSetting.ListHouseSettings.Select(h => new PredictionFilterItem(h, true)));
                }
                itemsTransit.Insert(0, firstObj);

                itemsNatal = SkyInstanceNameValue.ListInstanceFullUse
                    .Select(s => new PredictionFilterItem(s))
                    .ToList();

                // The natal side can match a house cusp as well as a body.
                itemsNatal.AddRange(HouseSetting.ListHouseSettings.Select(h => new PredictionFilterItem(h, false)));
                itemsNatal.Insert(0, firstObj);
            }

            itemsAspect = Aspect.ListActiveAspects.Select(i => new PredictionFilterItem(i)).ToList();
            itemsAspect.Insert(0, firstObj);
            spTransit.Adapter = new PredictionFilterAdapter(this, itemsTransit);
            spNatal.Adapter = new PredictionFilterAdapter(this, itemsNatal);
            spAspect.Adapter = new PredictionFilterAdapter(this, itemsAspect);

            chbOrderByPlanet = FindViewById<CheckBox>(Resource.Id.checkBoxPlaned);
            // Moon sorting is offered only for chart types 0 and 1 without the heliocentric mode;
            // the checkbox starts checked, so the full list is shown at first.
            if (StaticAstroData.ChartTypes < 2 && !AstroDataContext.IsHelioCentr)
            {
                chbOrderByPlanet.Checked = true;
            }
            else
            {
                chbOrderByPlanet.Visibility = ViewStates.Gone;
            }

            lv.ItemClick += (sender, e) =>
            {
                // Selection lives in the adapter, so a new filter adapter starts with nothing
                // selected.
                if (lv.Adapter is PredictionDateAdapter adapt)
                {
                    adapt.SetSelection(e.Position);
                }
            };
        }

        private void chbOrderByPlanet_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (resultsAll != null)
            {
                if (e.IsChecked)
                {
                    // Checking the box restores the full sorted list that was kept aside in
                    // resultsSave.
                    resultsAll = resultsSave;
                }
                else
                {
                    if (noNatal)
                    {
                        // With no natal chart the Moon can be on either side, so both sides are
                        // checked to leave no Moon aspects.
                        resultsAll = resultsAll.Where(a => a.TranzitInst.PlanetEnum != Planet.Moon && //пропускаем луну транзита
                                                           a.NatalInst.PlanetEnum != Planet.Moon);
                    }
                    else
                    {
                        resultsAll = resultsAll.Where(a => a.TranzitInst.PlanetEnum != Planet.Moon);
                    }
                }
                // The default list is rebuilt from the new resultsAll so that an all-zero filter
                // shows the set with the Moon shown or hidden.
                defaultAdapter = new PredictionDateAdapter(this, resultsAll.ToList());
                AspectFilter();
            }
        }

        private void sp_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            AspectFilter();
        }

        private void AspectFilter()
        {
            if (resultsAll != null)
            {
                var itemTramsit = itemsTransit[spTransit.SelectedItemPosition];
                var itemNatal = itemsNatal[spNatal.SelectedItemPosition];
                var itemAspect = itemsAspect[spAspect.SelectedItemPosition];

                // All three at position 0 means no filter is active.
                if (spTransit.SelectedItemPosition == 0
                    && spNatal.SelectedItemPosition == 0
                    && spAspect.SelectedItemPosition == 0)
                {
                    lv.Adapter = defaultAdapter;
                    return;
                }


                IEnumerable<AspectDual> tofilter = resultsAll;
                if (noNatal)
                {
                    if (spTransit.SelectedItemPosition > 0)
                    {
                        if (string.Equals(itemTramsit.Id, "Moon"))
                        {
                            // Unchecking the box drops Moon aspects from resultsAll, so a Moon
                            // filter must start from resultsSave to find any Moon entries at all.
                            tofilter = resultsSave
                                .Where(s => string.Equals(s.TranzitId, itemTramsit.Id) ||
                                            string.Equals(s.NatalId, itemTramsit.Id));
                        }
                        else
                        {
                            // With no natal chart both sides of an aspect are moving bodies, so
                            // the chosen body may appear on either side.
                            tofilter = tofilter.Where(s => string.Equals(s.TranzitId, itemTramsit.Id) ||
                                                           string.Equals(s.NatalId, itemTramsit.Id));
                        }
                    }
                }
                else
                {
                    if (spTransit.SelectedItemPosition > 0)
                    {
                        if (string.Equals(itemTramsit.Id, "Moon"))
                        {
                            // Moon again reads from resultsSave, since resultsAll may have had the
                            // transiting Moon removed.
                            tofilter = resultsSave.Where(s => string.Equals(s.TranzitId, itemTramsit.Id));
                        }
                        else
                        {
                            tofilter = tofilter.Where(s => string.Equals(s.TranzitId, itemTramsit.Id));
                        }
                    }

                    if (spNatal.SelectedItemPosition > 0)
                    {
                        tofilter = tofilter.Where(s => string.Equals(s.NatalId, itemNatal.Id));
                    }
                }


                if (spAspect.SelectedItemPosition > 0)
                {
                    tofilter = tofilter.Where(s => string.Equals(s.AspectId, itemAspect.Id));
                }

                // An empty result shows the full list rather than an empty screen.
                if (tofilter.Any())
                {
                    lv.Adapter = new PredictionDateAdapter(this, tofilter.ToList());
                }
                else
                {
                    lv.Adapter = defaultAdapter;
                }
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            // The dialog doubles as a run-once flag, so calculation and handler wiring happen only
            // on the first OnStart, not after returning from another screen.
            if (dialog == null)
            {
                dialog = ProgressDialog.Show(this, GetString(Resource.String.dialog_wait_h),
                                GetString(Resource.String.dialog_wait_m), indeterminate: true);
                dialog.SetProgressStyle(ProgressDialogStyle.Spinner);

                CalcAsps();

                //Обработчик сортировки планет
                if (StaticAstroData.ChartTypes < 2 && !AstroDataContext.IsHelioCentr)
                {
                    // Wired after CalcAsps starts, but the handler still checks resultsAll for
                    // null because the calculation may not have finished yet.
                    chbOrderByPlanet.CheckedChange += chbOrderByPlanet_CheckedChange;
                }

                spTransit.ItemSelected += sp_ItemSelected;
                spNatal.ItemSelected += sp_ItemSelected;
                spAspect.ItemSelected += sp_ItemSelected;
            }
        }

        private async void CalcAsps()
        {
            dialog.Show();
            await Task.Run(() =>
            {
                DoCalcAsps();
            });

            // The background task fills resultsAll; the awaited continuation sorts by local date
            // and keeps the full sorted list in resultsSave, which later filters fall back to.
            resultsSave = resultsAll.OrderBy(a => a.DateCicleLocal);
            resultsAll = resultsSave;

            // defaultAdapter is the unfiltered list and is also shown when every spinner is at
            // position 0 or when a filter matches nothing.
            lv.Adapter = defaultAdapter = new PredictionDateAdapter(this, resultsAll.ToList());

            dialog.Cancel();
            dialog.Dismiss();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Menu ids 1 to 4 must match the cases in OnMenuItemSelected.
            if (StaticAstroData.ChartTypes > 0 || StaticAstroData.IsNatal)
            {
                menu.Add(0, 1, 1, GetString(Resource.String.menu_Prediction));
            }

            if (StaticAstroData.ChartTypes < 2)
            {
                menu.Add(0, 2, 2, GetString(Resource.String.knowWayGrad));
            }

            if (StaticAstroData.ChartTypes > 0 || !StaticAstroData.IsNatal)
            {
                menu.Add(0, 3, 3, GetString(Resource.String.menu_moveChart));
            }

            menu.Add(0, 4, 4, GetString(Resource.String.noti_reminder));

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            int _id = item.ItemId;
            switch (_id)
            {
                case 1:
                    if (lv.Adapter is PredictionDateAdapter adapt1)
                    {
                        adapt1.GoToInterpretation();
                    }
                    break;
                case 2:
                    Toast.MakeText(this, GetString(Resource.String.way_grad), ToastLength.Long).Show();
                    break;
                case 3: //menu_moveChart
                    if (lv.Adapter is PredictionDateAdapter adapt3)
                    {
                        var aspDuo = adapt3.SelectedObject;
                        if (aspDuo != null)
                        {
                            // Setting the date and then going back moves the chart;
                            // base.OnBackPressed skips the confirmation prompt in the override.
                            StaticAstroData.CurrentDateTime = aspDuo.DateCicleLocal;
                            base.OnBackPressed();
                        }
                        else
                        {
                            Toast.MakeText(this, GetString(Resource.String.no_item_selected), ToastLength.Short).Show();
                        }
                    }
                    break;
                case 4: //напоминание
                    if (lv.Adapter is PredictionDateAdapter adapt4)
                    {
                        var aspDuo = adapt4.SelectedObject;
                        if (aspDuo != null)
                        {
                            var now = DateTime.Now;
                            // A reminder can only be set for a date that is still ahead; a past
                            // date shows both dates instead.
                            if (now < aspDuo.DateCicleLocal)
                            {
                                var dialog = new SetNotificationDialog(aspDuo, now);

                                dialog.Show(FragmentManager, "dialog_fragment");
                            }
                            else
                            {
                                StaticAstroData.ShowMessage(this, aspDuo.DateCicleLocal + " < " + now, false);
                            }
                        }
                        else
                        {
                            Toast.MakeText(this, GetString(Resource.String.no_item_selected), ToastLength.Short).Show();
                        }
                    }
                    break;
                default:
                    OnBackPressed();
                    break;
            }

            // Runs after every case, including after the activity has started to close.
            return base.OnMenuItemSelected(featureId, item);
        }

        public override void OnBackPressed()
        {
            if (lv.Adapter is PredictionDateAdapter adapt)
            {
                if (StaticAstroData.ChartTypes > 0 || !StaticAstroData.IsNatal)
                {
                    var aspDuo = adapt.SelectedObject;
                    // isBackPressed makes the prompt appear only once; a second back press closes
                    // the screen without asking.
                    if (aspDuo != null && !isBackPressed)
                    {
                        isBackPressed = true;
                        new AlertDialog.Builder(this)
                                .SetPositiveButton(GetString(Resource.String.titleYes), (sender, args) =>
                                {
                                    StaticAstroData.CurrentDateTime = aspDuo.DateCicleLocal;
                                    base.OnBackPressed();

                                }).SetNegativeButton(GetString(Resource.String.titleNo), (sender, args) =>
                                {
                                    base.OnBackPressed();

                                }).SetMessage(GetString(Resource.String.menu_moveChart) + "?")
                                .SetTitle(aspDuo.DateCicleLocal.ToString()).Show();
                        // Closing is left to the dialog buttons, which both call
                        // base.OnBackPressed.
                        return;
                    }
                }

            }
            base.OnBackPressed();
        }

        private void DoCalcAsps()
        {
            // Each chart type loads its own set of aspects; types not listed fall to transits for
            // a natal chart and to the calendar otherwise.
            switch (StaticAstroData.ChartTypes)
            {
                case 1://tzd
                    resultsAll = StaticAstroData.Adc.GetAspectWorkTranzit(); break;
                case 3://PrgProg
                    if (StaticAstroData.HideNatalInReturnProgres)
                    {
                        resultsAll = StaticAstroData.Adc.GetAspectWorkProgresOne();
                    }
                    else
                    {
                        resultsAll = StaticAstroData.Adc.GetAspectWorkProgresses();
                    }
                    break;
                case 6://Direction
                    resultsAll = StaticAstroData.Adc.GetAspectWorkDirections(); break;
                default:
                    if (StaticAstroData.IsNatal)
                    {
                        resultsAll = StaticAstroData.Adc.GetAspectWorkTranzit();
                    }
                    else
                    {
                        resultsAll = StaticAstroData.Adc.GetAspectWorkCalendar();
                    }
                    break;
            }
        }
    }

    public class PredictionFilterAdapter : BaseAdapter<PredictionFilterItem>
    {
        private List<PredictionFilterItem> items;
        private Activity act;

        public PredictionFilterAdapter(Activity context, List<PredictionFilterItem> list) : base()
        {
            this.act = context;
            items = list;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override PredictionFilterItem this[int position]
        {
            get { return items[position]; }
        }

        public override int Count { get { return items.Count; } }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];
            View view = act.LayoutInflater.Inflate(Resource.Layout.SpAspItem, null);

            // An item with an icon shows only the image; otherwise its coloured text is shown and
            // the image is hidden.
            if (item.ResId > 0)
            {
                view.FindViewById<ImageView>(Resource.Id.imageView1).SetImageResource(item.ResId);
            }
            else
            {
                var tv = view.FindViewById<TextView>(Resource.Id.tvDateItem);
                tv.Text = item.Text;
                tv.SetTextColor(item.TextColor);

                view.FindViewById<ImageView>(Resource.Id.imageView1).Visibility = ViewStates.Gone;
            }

            return view;
        }
    }


    public class PredictionDateAdapter : BaseAdapter<AspectDual>
    {
        private List<AspectDual> items;
        private Activity act;
        private Color backgroundColor;
        private Color selectColor;

        private Dictionary<int, View> dictView = new Dictionary<int, View>();

        public int SelectedIndex { get; set; } = -1;

        public PredictionDateAdapter(Activity context, List<AspectDual> list) : base()
        {
            this.act = context;
            items = list;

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

        public override AspectDual this[int position]
        {
            get { return items[position]; }
        }

        public override int Count { get { return items.Count; } }

        /// <summary>
        /// Views are cached per position and convertView is never reused, so each row keeps its own
        /// view and its background colour; SetSelection relies on this cache to recolour rows.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (dictView.ContainsKey(position))
            {
                return dictView[position];
            }

            var item = items[position];
            View view = act.LayoutInflater.Inflate(Resource.Layout.prediction_item, null);

            view.SetBackgroundColor(backgroundColor);
            if (item.TranzitResId > 0)
            {
                view.FindViewById<ImageView>(Resource.Id.imageView1).SetImageResource(item.TranzitResId);
            }
            else
            {
                view.FindViewById<ImageView>(Resource.Id.imageView1).Visibility = ViewStates.Gone;
            }


            // The aspect text view stays visible when the symbol exists but the transit icon is
            // missing, so a direction row can use it to show its house symbol.
            if (item.AspectSymvol > 0)
            {
                view.FindViewById<ImageView>(Resource.Id.imageView2).SetImageResource(item.AspectSymvol);
                if (item.TranzitResId > 0)
                {
                    view.FindViewById<TextView>(Resource.Id.textViewAsp).Visibility = ViewStates.Gone;
                }
            }
            else
            {
                view.FindViewById<ImageView>(Resource.Id.imageView2).Visibility = ViewStates.Gone;

                var tv = view.FindViewById<TextView>(Resource.Id.textViewAsp);
                tv.Text = item.AspectTag;
                tv.SetTextColor(item.AspectColor);
            }


            // A missing house symbol, or a direction row with no transiting body, shows the natal
            // icon; otherwise the house symbol is shown as text.
            if (string.IsNullOrEmpty(item.HomeSymvol) || item.TranzitInst == null)
            {
                view.FindViewById<ImageView>(Resource.Id.imageViewHome).SetImageResource(item.NatalResId);
                view.FindViewById<TextView>(Resource.Id.textViewResult).Visibility = ViewStates.Gone;

                if (item.TranzitInst == null)
                {
                    //Дирекция
                    var tv = view.FindViewById<TextView>(Resource.Id.textViewAsp);
                    // Direction rows show their house symbol in the aspect text view, larger and
                    // in blue.
                    tv.SetTextSize(ComplexUnitType.Dip, 18);
                    tv.SetTextColor(Color.Blue);
                    tv.Text = item.HomeSymvol;
                }
            }
            else
            {
                view.FindViewById<ImageView>(Resource.Id.imageViewHome).Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.textViewResult).Text = item.HomeSymvol;
            }

            view.FindViewById<TextView>(Resource.Id.textViewDate).Text = item.DateWork;

            dictView.Add(position, view);
            return view;
        }

        public void SetSelection(int index)
        {
            // Resets the previous row to the normal background before colouring the new one, so at
            // most one row is highlighted at a time.
            if (SelectedIndex > -1)
            {
                dictView[SelectedIndex].SetBackgroundColor(backgroundColor);
            }
            // Only positions already built by GetView are in dictView, so the index must belong to
            // a row that has been shown; a click always satisfies this because the row was on
            // screen.
            dictView[index].SetBackgroundColor(selectColor);
            SelectedIndex = index;
        }

        public AspectDual SelectedObject
        {
            get
            {
                // Returns null when nothing is selected, and the callers then show a "no item
                // selected" message.
                if (SelectedIndex > -1)
                {
                    return items[SelectedIndex];
                }
                return null;
            }
        }

        public void GoToInterpretation()
        {
            var aspDuo = SelectedObject;
            if (aspDuo != null)
            {
                var idTitle = aspDuo.AspIdTitle;
                // The chosen aspect is handed over through a static list, which must be set before
                // the activity starts.
                InterpretationsActivity.ListIdTitle = new List<IdTitle> { idTitle };
                this.act.StartActivity(typeof(InterpretationsActivity));
            }
            else
            {
                Toast.MakeText(act, act.GetString(Resource.String.no_item_selected), ToastLength.Long).Show();
            }
        }
    }
}
