using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using System.Linq;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Lists the aspects of a sky object or a house, with an optional button leading to
    /// interpretations.
    /// </summary>
    public class AspectListAlert : DialogFragment
    {
        /// <summary>
        /// The parameterless constructor leaves both sources null, so the dialog then shows an
        /// empty list and no interpretation button unless the adapter has rows.
        /// </summary>
        public AspectListAlert() : base()
        { }

        public AspectListAlert(SkyInstance inst) : base()
        {
            instance = inst;
        }

        public AspectListAlert(HouseSetting inst) : base()
        {
            house = inst;
        }

        SkyInstance instance;
        HouseSetting house;
        AspectInfoAdapter adapter;

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var builder = new AlertDialog.Builder(Activity);
            var listView = new ListView(Activity);
            builder.SetView(listView);
            builder.SetNegativeButton(Resource.String.cancelText, new System.EventHandler<DialogClickEventArgs>(DoCancel));

            bool show = false;
            if (instance != null)
            {
                listView.Adapter = new AspectInfoAdapter(Activity, instance);
                builder.SetTitle(instance.SkyInstanceName);
                // A sky object always gets the interpretation button; a house gets it only when
                // some aspect row allows interpretation.
                show = true;
            }
            else if (house != null)
            {
                listView.Adapter = new AspectInfoAdapter(Activity, house);
                builder.SetTitle(house.HomeNameIvx);
            }

            if (listView.Adapter is AspectInfoAdapter)
            {
                adapter = listView.Adapter as AspectInfoAdapter;

                if (adapter.AspectRows.Any(a => a.AllowInterp))
                {
                    show = true;
                }
            }

            if (show)
            {
                builder.SetPositiveButton(Resource.String.interpretationMenu, new System.EventHandler<DialogClickEventArgs>(DoInterp));
            }

            return builder.Create();
        }

        public void DoCancel(object sender, DialogClickEventArgs e)
        { }

        public void DoInterp(object sender, DialogClickEventArgs e)
        {
            var l = new System.Collections.Generic.List<IGetIdsList>();

            // Only a sky object has its own detailed entry; for a house this lookup finds nothing
            // and only aspect rows are passed on.
            var sky = SkyInstanceNameValue.ListInstance.FirstOrDefault(i => object.Equals(i.Instance, instance));

            if (sky != null)
            {
                l.Add(new ObjectDetailedInfo(sky));
                // In a dual chart the same object's entry from the second chart follows the first.
                if (StaticAstroData.IsDualChart)
                {
                    var sky2 = SkyInstanceNameValue2.ListInstance2.FirstOrDefault(i => object.Equals(i.Instance, instance));
                    if (sky2 != null)
                        l.Add(new ObjectDetailedInfo(sky2));
                }
            }

            if (adapter != null)
            {
                var adapterSel = adapter.AspectRows.Where(a => a.AllowInterp);
                l.AddRange(adapterSel);
            }

            if (l.Any())
            {
                // The list, the first entry as selection and its ids are handed over through
                // static fields before the activity starts.
                InterpretationsActivity.ListObjects = l;
                var el = l.FirstOrDefault();
                InterpretationsActivity.SelectedObject = el;
                InterpretationsActivity.ListIdTitle = el.GetIdsList();
                Activity.StartActivity(typeof(InterpretationsActivity));
            }
            else
            {
                Toast.MakeText(Activity, Activity.GetString(Resource.String.noInterpretation), ToastLength.Long).Show();
            }
        }
    }
}
