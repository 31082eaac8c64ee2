using Android.App;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// One row per sign with two planet spinners editing its rulers directly on the sign.
    /// </summary>
    public class Obitel12Adapter : ZodiacBaseAdapter
    {
        public Obitel12Adapter(Activity context) : base()
        {
            act = context;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var zod = Zodiac.zodiacs[position];
            var view = act.LayoutInflater.Inflate(Resource.Layout.ObitelsPopup, null);

            var imgZod = view.FindViewById<ImageView>(Resource.Id.zodImage);
            var spin1 = view.FindViewById<Spinner>(Resource.Id.spin1);
            var spin2 = view.FindViewById<Spinner>(Resource.Id.spin2);

            imgZod.SetImageResource(zod.ResourceId);

            spin1.Adapter = new PlanetsAdapter(act, false);
            // The second spinner has an extra first entry for no second ruler, so its position is
            // the id plus 1.
            spin2.Adapter = new PlanetsAdapter(act, true);

            spin1.SetSelection(zod.IdObit);
            spin2.SetSelection(zod.IdObit2 + 1);

            spin1.ItemSelected += (sender, e) => 
            {
                zod.IdObit = e.Position;
            };
            spin2.ItemSelected += (sender, e) =>
            {
                // Position 0 stores -1, meaning no second ruler.
                zod.IdObit2 = e.Position - 1;
            };

            return view;
        }
    }

    /// <summary>
    /// Same layout as the ruler rows, but edits the sign's exile planets.
    /// </summary>
    public class Izgnan12Adapter : ZodiacBaseAdapter
    {
        public Izgnan12Adapter(Activity context) : base()
        {
            act = context;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var zod = Zodiac.zodiacs[position];
            var view = act.LayoutInflater.Inflate(Resource.Layout.ObitelsPopup, null);

            var imgZod = view.FindViewById<ImageView>(Resource.Id.zodImage);
            var spin1 = view.FindViewById<Spinner>(Resource.Id.spin1);
            var spin2 = view.FindViewById<Spinner>(Resource.Id.spin2);

            imgZod.SetImageResource(zod.ResourceId);

            spin1.Adapter = new PlanetsAdapter(act, false);
            spin2.Adapter = new PlanetsAdapter(act, true);

            spin1.SetSelection(zod.IdIzgn);
            spin2.SetSelection(zod.IdIzgn2 + 1);

            spin1.ItemSelected += (sender, e) =>
            {
                zod.IdIzgn = e.Position;
            };
            spin2.ItemSelected += (sender, e) =>
            {
                // Position 0 stores -1, meaning no second exile planet.
                zod.IdIzgn2 = e.Position - 1;
            };

            return view;
        }
    }
}
