using System;
using System.Collections.Generic;
using System.Text;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using AstrologicalChartsFree;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// One row of the dignities table: a chart point's position, its rulers at that degree and, for
    /// planets, a dignity score with the reasons behind it.
    /// </summary>
    public class TableValuesRow
    {
        private int valueEssenc;
        private static string sp = " ";
        private static string plus = "+";
        /// <summary>
        /// Resolved once from the application context when the type is first used, so a later
        /// language change is not picked up.
        /// </summary>
        private static string inv = sp + Android.App.Application.Context.GetString(Resource.String.afet) + sp;

        public double Value { get; private set; }
        public string ValueShow { get; private set; }
        public Zodiac Zodiak { get; private set; }
        public Color TextColor { get; private set; }
        public Color ValEssColor { get; private set; }
        public SkyInstanceNameValue Instance { get; private set; }
        public string HouseName { get; private set; }
        public string ValueShowEsset { get; private set; }
        public List<string> ListApheticInfo { get; private set; }


        /// <summary>
        /// Shared base for planet and cusp rows: formats the longitude and fills the ruler ids
        /// before the other constructors run.
        /// </summary>
        public TableValuesRow(double ang, EphemeridesMidle eph)
        {
            Value = ang;
            InfoResult info = StaticAstroData.ToDegreeMinuteZod(ang);
            Zodiak = info.Zod;
            ValueShow = info.Value;
            Init(eph);
        }

        /// <summary>
        /// Only planet rows get a score and ListApheticInfo; the adapter uses a non-null
        /// ListApheticInfo to tell planet rows from cusp rows.
        /// </summary>
        public TableValuesRow(SkyInstanceNameValue inst, EphemeridesMidle eph, bool horar = false): this(inst.Value, eph)
        {
            Instance = inst;
            // In a horary chart second-chart planets keep the normal colour; the adapter tints
            // them by position instead.
            if (inst.IsSecond && !horar)
                TextColor = Color.Blue;
            else if (StaticAstroData.IsDarkMode)
                TextColor = Color.White;
            else
                TextColor = Color.Black;

            // Heliocentric charts get no score, so ValueShowEsset stays null and the tap dialog
            // shows nothing.
            if (!AstroDataContext.IsHelioCentr)
            {
                SetAfetValues(eph);
                // SetAfetValues must run first because it fills valueEssenc.
                ValueShowEsset = GetValueText(valueEssenc);
                ValEssColor = GetValueColor(valueEssenc);
            }
        }

        /// <summary>
        /// Cusp row (Asc or Mc): no score and no Instance, so the adapter hides the planet icon for
        /// it.
        /// </summary>
        public TableValuesRow(House hh, double ang, EphemeridesMidle eph, bool horar = false) : this(ang, eph)
        {
            // Every cusp except Asc gets a trailing space so the name stays apart from the degree
            // text the adapter appends.
            if(hh == House.Asc) 
                HouseName = hh.ToString();
            else
                HouseName = hh.ToString() + " ";
            // Rows from the second chart's ephemerides are blue except in horary mode.
            if (Object.Equals(eph, StaticAstroData.Eph2) && !horar)
                TextColor = Color.Blue;
            else if (StaticAstroData.IsDarkMode)
                TextColor = Color.White;
            else
                TextColor = Color.Black;
        }

        /// <summary>
        /// Positive scores get an explicit plus sign, e.g. 3 becomes "+3"; zero and negatives keep
        /// their own form.
        /// </summary>
        string GetValueText(int val)
        {
            if (val > 0)
                return plus + val;
            return val.ToString();
        }

        /// <summary>
        /// Positive scores are green, negative red, zero follows the theme colour.
        /// </summary>
        Color GetValueColor(int val)
        {
            if (val > 0)
                return Color.Rgb(0, 126, 0);
            else if (val < 0)
                return Color.Red;
            else if (StaticAstroData.IsDarkMode)
                return Color.White;
            else
                return Color.Black;
        }
        
        #region Creating getting essence
 
        public int IdObitel { get; private set; }
        public int IdExalt { get; private set; }
        public int IdTrip { get; private set; }
        public int IdTerm { get; private set; }
        public int IdPhas { get; private set; }
        public int IdIzgnan { get; private set; }
        public int IdPaden { get; private set; }

        Planet obitel, exalt, trip, term, phas, izgnan, paden;

        /// <summary>
        /// Picks the ruler of each dignity for the sign and the degree within it (0 to under 30).
        /// </summary>
        void Init(EphemeridesMidle eph)
        {
            Zodiak = StaticAstroData.GetZodiac(this.Value);
            // Degree inside the sign, e.g. 47.5 in a sign starting at 30 gives 17.5, which selects
            // the second face.
            double curGr = Value - Zodiak.Angle;
            bool IsDay = eph.DayBirth();

            // With the dual-ruler setting, a night chart uses the second domicile ruler when the
            // sign has one; Planet.Earth marks "none".
            if (Zodiac.DualRulerType == 1)
            {
                if (!IsDay && Zodiak.Obitel2 != Planet.Earth)
                    obitel = Zodiak.Obitel2;
                else
                    obitel = Zodiak.Obitel;
            }
            else
                obitel = Zodiak.Obitel;
            IdObitel = GetId(obitel);

            if (Zodiac.DualRulerType == 1)
            {
                if (!IsDay && Zodiak.Izgnanie2 != Planet.Earth)
                    izgnan = Zodiak.Izgnanie2;
                else
                    izgnan = Zodiak.Izgnanie;
            }
            else
                izgnan = Zodiak.Izgnanie;
            IdIzgnan = GetId(izgnan);

            // Faces split the sign in ten-degree bands: below 10, below 20, and the rest.
            if (curGr < 10)
                phas = Zodiak.Face1;
            else if (curGr < 20)
                phas = Zodiak.Face2;
            else
                phas = Zodiak.Face3;
            IdPhas = GetId(phas);

            term = Term.GetPlanet(Zodiak, curGr);
            IdTerm = GetId(term);

            if(IsDay)
                trip = Zodiak.TriplicDay;
            else
                trip = Zodiak.TriplicNight;
            IdTrip = GetId(trip);
            exalt = Zodiak.Exaltat;
            // Planet.Earth means the sign has no exaltation or fall, so the id stays 0 and the
            // adapter leaves that image unset.
            if (exalt != Planet.Earth)
                IdExalt = GetId(exalt);
            paden = Zodiak.Padenie;
            if (paden != Planet.Earth)
                IdPaden = GetId(paden);
        }

        /// <summary>
        /// Throws KeyNotFoundException if the planet is not in SkyInstance.DictInst.
        /// </summary>
        public int GetId(Planet pl)
        {
            return SkyInstance.DictInst[pl].GetResourceId();
        }
        
        #endregion

        #region Getting values all essence 
        /// <summary>
        /// Adds up the planet's essential dignity points and records a line per reason for the tap
        /// dialog.
        /// </summary>
        void SetAfetValues(EphemeridesMidle eph)
        {
            ListApheticInfo = new List<string>();
            Planet curPl = this.Instance.Instance.PlanetEnum;

            valueEssenc = 0;
            // Scores 3 for the day or night triplicity ruler chosen in Init, or for the third
            // (participating) ruler.
            if (curPl == trip || curPl == this.Zodiak.TriplicOther)
            {
                valueEssenc += 3;
                ListApheticInfo.Add(Android.App.Application.Context.GetString(Resource.String.trip_found));
            }
            if (curPl == term)
            {
                valueEssenc += 2;
                ListApheticInfo.Add(Android.App.Application.Context.GetString(Resource.String.term_found));
            }

            if (curPl == phas)
            {
                valueEssenc += 1;
                ListApheticInfo.Add(Android.App.Application.Context.GetString(Resource.String.phase_found));
            }

            // The second domicile and detriment rulers also count, so a planet ruling either gets
            // the 5 points.
            Planet obitel2 = Zodiak.GetCurObitel2(eph);
            Planet izgnan2 = Zodiak.GetCurIzgnan2(eph);
            if (curPl == obitel || curPl == obitel2)
            {
                valueEssenc += 5;
                ListApheticInfo.Add("+5" + inv + Android.App.Application.Context.GetString(Resource.String.obitel));
            }
            if (curPl == izgnan || curPl == izgnan2)
            {
                valueEssenc -= 5;
                ListApheticInfo.Add("-5" + inv + Android.App.Application.Context.GetString(Resource.String.izgnanie));
            }

            if (curPl == Zodiak.Exaltat)
            {
                valueEssenc += 4;
                ListApheticInfo.Add("+4" + inv + Android.App.Application.Context.GetString(Resource.String.exaltat));
            }
            if (curPl == Zodiak.Padenie)
            {
                valueEssenc -= 4;
                ListApheticInfo.Add("-4" + inv + Android.App.Application.Context.GetString(Resource.String.padenie));
            }

            // A planet with no dignity or debility at all is scored as peregrine, -5. Only an
            // exact total of 0 counts, so a planet whose pluses and minuses cancel also gets -5.
            if (valueEssenc == 0)
            {
                valueEssenc = -5;
                ListApheticInfo.Add("-5 " + Android.App.Application.Context.GetString(Resource.String.empty_place).ToLower());
            }

            // Mutual reception by domicile: the ruler of this sign sits in a sign ruled by this
            // planet, adding 5. Skipped when the planet rules its own sign.
            if (curPl != obitel && curPl != obitel2)
            {
                SkyInstance obitelSkyInstance = SkyInstance.DictInst[obitel];
                Zodiac obitelZod = StaticAstroData.GetZodiac(obitelSkyInstance.PropertyFuncDegree(eph));
                if (obitelZod.GetCurObitel(eph) == curPl || obitelZod.GetCurObitel2(eph) == curPl)
                {
                    valueEssenc += 5;
                    ListApheticInfo.Add(Android.App.Application.Context.GetString(Resource.String.concider) + sp + obitelSkyInstance.SkyInstanceName);
                }

                // Checks the second ruler too when it exists and differs, so one planet can gain
                // up to 10 here.
                if (obitel2 != Planet.Earth && obitel != obitel2)
                {
                    SkyInstance obitelSkyInstance2 = SkyInstance.DictInst[obitel2];
                    Zodiac obitelZod2 = StaticAstroData.GetZodiac(obitelSkyInstance2.PropertyFuncDegree(eph));
                    if (obitelZod2.GetCurObitel(eph) == curPl || obitelZod2.GetCurObitel2(eph) == curPl)
                    {
                        valueEssenc += 5;
                        ListApheticInfo.Add(Android.App.Application.Context.GetString(Resource.String.concider) + sp + obitelSkyInstance2.SkyInstanceName);
                    }
                }
            }

            // Mutual reception by exaltation adds 4, checked only when the sign has an exaltation
            // ruler.
            if (curPl != exalt && exalt != Planet.Earth)
            {
                SkyInstance exaltSkyInstance = SkyInstance.DictInst[exalt];
                Zodiac exaltZod = StaticAstroData.GetZodiac(exaltSkyInstance.PropertyFuncDegree(eph));
                if (exaltZod.Exaltat == curPl)
                {
                    valueEssenc += 4;
                    ListApheticInfo.Add(Android.App.Application.Context.GetString(Resource.String.exaltit) + sp + exaltSkyInstance.SkyInstanceName);
                }
            }
        }

        #endregion

    }
}
