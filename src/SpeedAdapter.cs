using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Lists each planet's current daily motion beside its average and the ratio of the two as a
    /// percentage.
    /// </summary>
    public class SpeedAdapter : BaseAdapter<SkyInstance>
    {
        private static string mask = "0.00";
        private static string pers = "%";

        private Activity act;
        private EphemeridesMidle eph;
        private Dictionary<Planet, float> dictPlanetAvgSpeed;

        #region avgspeed
        /// <summary>
        /// Average motion in degrees per day; the heliocentric table has Earth in place of the Sun
        /// and Moon.
        /// </summary>
        private static Dictionary<Planet, float> dictPlanetAvgSpeedGeo = new Dictionary<Planet, float>();
        private static Dictionary<Planet, float> dictPlanetAvgSpeedHel = new Dictionary<Planet, float>();

        static SpeedAdapter()
        {
            dictPlanetAvgSpeedGeo.Add(Planet.Sun, 0.985636f);
            dictPlanetAvgSpeedGeo.Add(Planet.Moon, 13.176342f);
            dictPlanetAvgSpeedGeo.Add(Planet.Mercury, 1.217496f);
            dictPlanetAvgSpeedGeo.Add(Planet.Venus, 1.04055f);
            dictPlanetAvgSpeedGeo.Add(Planet.Mars, 0.565973f);
            dictPlanetAvgSpeedGeo.Add(Planet.Jupiter, 0.133007f);
            dictPlanetAvgSpeedGeo.Add(Planet.Saturn, 0.069433f);
            dictPlanetAvgSpeedGeo.Add(Planet.Uranus, 0.033513f);
            dictPlanetAvgSpeedGeo.Add(Planet.Neptune, 0.021236f);
            dictPlanetAvgSpeedGeo.Add(Planet.Pluto, 0.016117f);

            dictPlanetAvgSpeedHel.Add(Planet.Earth, 0.985636f);
            dictPlanetAvgSpeedHel.Add(Planet.Mercury, 4.092057f);
            dictPlanetAvgSpeedHel.Add(Planet.Venus, 1.602161f);
            dictPlanetAvgSpeedHel.Add(Planet.Mars, 0.524262f);
            dictPlanetAvgSpeedHel.Add(Planet.Jupiter, 0.083081f);
            dictPlanetAvgSpeedHel.Add(Planet.Saturn, 0.033531f);
            dictPlanetAvgSpeedHel.Add(Planet.Uranus, 0.01174f);
            dictPlanetAvgSpeedHel.Add(Planet.Neptune, 0.006027f);
            dictPlanetAvgSpeedHel.Add(Planet.Pluto, 0.003842f);
        }

        /// <summary>
        /// Returns the shared static dictionary, so a caller that changes it changes every adapter.
        /// </summary>
        public static Dictionary<Planet, float> GetDictPlanetAvgSpeed(bool isHelio)
        {
            if (isHelio)
            {
                return dictPlanetAvgSpeedHel;
            }
            else
            {
                return dictPlanetAvgSpeedGeo;
            }
        }
        #endregion

        List<SkyInstance> objects = new List<SkyInstance>();

        public SpeedAdapter(Activity context) 
        { 
            act = context;

            // Transit charts show the speeds from the second ephemeris, all other types from the
            // first.
            eph = StaticAstroData.ChartTypes == ChartTypes.Transits ? StaticAstroData.Eph2 : StaticAstroData.Eph;

            if (AstroDataContext.IsHelioCentr)
            {
                // Heliocentric mode takes entry 0 and then entries 3 to 10, which must match the
                // keys of the heliocentric table or the lookup in GetView throws
                // KeyNotFoundException.
                objects.Add(SkyInstance.ListSkyInst[0]);
                objects.AddRange(SkyInstance.ListSkyInst.Skip(3).Take(8));
                dictPlanetAvgSpeed = dictPlanetAvgSpeedHel;
            }
            else
            {
                objects.AddRange(SkyInstance.Planets10);
                dictPlanetAvgSpeed = dictPlanetAvgSpeedGeo;
            }
        }

        #region override
        public override long GetItemId (int position)
        {
            return position;
        }
        #endregion

        #region override
        public override SkyInstance this[int position]
        {
            get { return objects[position]; }
        }
        #endregion

        public override int Count
        {
            get { return objects.Count; }
        }

        public override View GetView (int position, View convertView, ViewGroup parent)
        {
            SkyInstance item = objects[position];

            // A new row is inflated on every call; convertView is not reused.
            View view = act.LayoutInflater.Inflate(Resource.Layout.speeditem, null);
            view.FindViewById<ImageView>(Resource.Id.image).SetImageResource(item.GetResourceId());
            TextView textSpeed = view.FindViewById<TextView>(Resource.Id.tvSpeed);

            float speed = eph.GetSpeed(item);
            textSpeed.Text = StaticAstroData.ToPlusMinusDegreeMinuteSecond(speed);
            TextView textAvgSpeed = view.FindViewById<TextView>(Resource.Id.tvAvgSpeed);
            
            float avgSpeed = dictPlanetAvgSpeed[item.PlanetEnum];
            textAvgSpeed.Text = StaticAstroData.ToPlusMinusDegreeMinuteSecond(avgSpeed);
            // The sign of the current speed is kept, so retrograde motion gives a negative
            // percentage; for example the Moon at 13.5 against 13.176342 gives "102.46%".
            view.FindViewById<TextView>(Resource.Id.tvSpeedPercent).Text = (speed * 100 / avgSpeed).ToString(mask) + pers;

            return view;
        }
    }
}
