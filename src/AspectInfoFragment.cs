using System;
using System.ComponentModel;

using System.Collections.Generic;
using System.Linq;

using Android.App;

using Android.OS;
using Android.Views;
using Android.Widget;




namespace AstrologicalChartsFree
{
    /// <summary>
    /// Lists chart aspects, lets the user order them by orb and compute exact dates on a background
    /// worker. The view is built once and reused on later OnCreateView calls.
    /// </summary>
    public class AspectInfoFragment : FragmentView
    {
        ListView lv;
        Button btnCalc;
        CheckBox chb;

        List<RowAspectInfo> rows;
        BackgroundWorker bw;
        ProgressDialog dialog;
        bool aspCounted;
        /// <summary>
        /// Static, so the order-by-orb choice carries over to later instances of the fragment
        /// during the process lifetime.
        /// </summary>
        private static bool orderByOrb;

        public AspectInfoFragment(Activity act)
        {
            AspectAdapter = new AspectInfoAdapter(act, orderByOrb);           
        }

        public AspectInfoAdapter AspectAdapter {get; private set;}



        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The view is inflated once and kept, so handlers are not added again when the
            // fragment is shown again.
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.LayAspectInfo, null);
                lv = view.FindViewById<ListView>(Resource.Id.listAspectInfo);
                btnCalc = view.FindViewById<Button>(Resource.Id.btnCalcAsp);
                btnCalc.Click += btnClick;

                rows = AspectAdapter.AspectRows;
                lv.Adapter = AspectAdapter;

                // The worker exists only when ChartTypes is below 2. For other chart types the
                // button is hidden, so btnClick never needs the worker.
                if (StaticAstroData.ChartTypes < 2)
                {
                    bw = new BackgroundWorker();
                    bw.DoWork += bw_DoWork;
                    bw.RunWorkerCompleted += bw_RunWorkerCompleted;
                }
                else btnCalc.Visibility = ViewStates.Gone;

  
                chb = view.FindViewById<CheckBox>(Resource.Id.chbAsp);
                chb.Checked = orderByOrb;
                chb.CheckedChange += (sender, e) =>
                {
                    orderByOrb = e.IsChecked;
                    this.AspectAdapter.SetOrder(orderByOrb);
                    AspectAdapter.NotifyDataSetChanged();
                   
                    // After dates are counted, unchecking the box relabels it to the orb-only
                    // text.
                    if (aspCounted && !e.IsChecked)
                    {
                        chb.Text = GetString(Resource.String.aspOrbOnly);
                    } 
                
                };


                lv.ItemClick += (sender, e) =>
                {
                    AspectAdapter.SetSelection(e.Position);
                };
            }

            return view;
        }




        void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread. Caching is reset here because the rows now carry dates or
            // period text, and the cached views would show the old values.
            btnCalc.Enabled = true;
            // The first run computes dates; a second run computes orb periods and then hides the
            // button, because no further step exists.
            if (aspCounted)
            {
                btnCalc.Visibility = ViewStates.Gone;
            }
            else
            {
                btnCalc.Text = GetString(Resource.String.withoutDatesAsp);
                if (!chb.Checked)
                {
                    chb.Text = GetString(Resource.String.aspOrbOnly);
                }

            }

            // Set after the branch, so the branch above sees the value from before this run.
            aspCounted = true;
            dialog.Cancel();
            dialog.Dismiss();

            // Clearing cached views and the selection forces every row to be rebuilt with the new
            // data.
            AspectAdapter.DictViews.Clear();
            AspectAdapter.SelectedIndex = -1;

            AspectAdapter.NotifyDataSetChanged();
        }

        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            // Lazy query; it is evaluated only in the else branch, after the first run.
            var rowslist = rows.Where(a => a.IsCountable && a.IsNotCounted);

            // Second pass: only rows that already have dates get orb dates. Only the first 3
            // transit and the first 3 non-transit rows are computed. The rest get the period text
            // instead.
            if (aspCounted)
            {
                var rows1 = rows.Where(a => a.IsTransitTransit && a.IsCountable && !a.IsNotCounted);
                var rows2 = rows.Where(a => !a.IsTransitTransit && a.IsCountable && !a.IsNotCounted);

                var rows1_1 = rows1.Take(3);
                var rows2_1 = rows2.Take(3);
                var rows1_2 = rows1.Skip(3);
                var rows2_2 = rows2.Skip(3);

                if (rows1_1.Any())
                {
                    StaticAstroData.Adc.GetAspectOrbDates(rows1_1, StaticAstroData.Eph.DateId);
                }

                // The second-chart rows are skipped when Eph2 is null.
                if (rows2_1.Any() && StaticAstroData.Eph2 != null)
                {
                    StaticAstroData.Adc.GetAspectOrbDates2(rows2_1, StaticAstroData.Eph2.DateId);
                }

                // GetString is read once outside the loops. This runs on the worker thread.
                var str =  GetString(Resource.String.period);

                foreach (var row in rows1_2)
                {
                    row.PeriodDateWork = str; 
                }

                foreach (var row in rows2_2)
                {
                    row.PeriodDateWork = str;
                }

            }
            else
            {
                if (rowslist.Any())
                {
                    var rows1 = rowslist.Where(a => a.IsTransitTransit);
                    var rows2 = rowslist.Where(a => !a.IsTransitTransit);

                    if (rows1.Any())
                    {
                        StaticAstroData.Adc.GetAspectDates(rows1, StaticAstroData.Eph.DateId);
                    }

                    if (rows2.Any() && StaticAstroData.Eph2 != null)
                    {
                        StaticAstroData.Adc.GetAspectDates2(rows2, StaticAstroData.Eph2.DateId);
                    }
                }
            }
        }

        void btnClick(object sender, EventArgs e)
        {
            if (StaticAstroData.ChartTypes < 2)
            {
                // Disabling the button stops a second RunWorkerAsync while the worker is busy,
                // which would throw.
                btnCalc.Enabled = false;
                dialog = ProgressDialog.Show(this.Activity, GetString(Resource.String.calculating), GetString(Resource.String.calcdates), true);
                dialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                dialog.Show();
                bw.RunWorkerAsync();
            }
        }

    }
}
