using System;
using System.Linq;
using System.Collections.Generic;

using Android.Graphics;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// One cell of the aspect grid. It shows a planet or house header, an aspect symbol with its
    /// value, or the plain angular distance in gray when no aspect exists.
    /// </summary>
    public class CellAspectTable
    {
        #region Constructors

        public CellAspectTable()
        {
            ColorText = Color.Black;
        }

        public CellAspectTable(SkyInstanceNameValue instance, bool full = false, bool blue = false) : this()
        {
            IdImage = instance.ResId;
            Bm = instance.IsSecond ? instance.Instance.GetBitmap2() : instance.Instance.GetBitmap();
            if (full)
            {
                // The whole degree is shown 1-based, e.g. 14.7 shows 15.
                TextValue = (Math.Floor(instance.Value) + 1).ToString();
                var zod = StaticAstroData.GetZodiac(instance.Value);
                IdImage2 = zod.ResourceId;
                Bm2 = zod.GetBitmap();
                TextValue2 = instance.HouseInstance.HomeNameShort;
            }
            if(blue)
                ColorText = Color.Blue;
        }

        public CellAspectTable(KeyValuePair<HouseSetting, double> item, bool full = false, bool blue = false) : this()
        {
            TextSimvol = item.Key.HomeNameShort;
            if(full)
            {
                TextValue = (Math.Floor(item.Value) + 1).ToString();
                var zod = StaticAstroData.GetZodiac(item.Value);
                IdImage2 = zod.ResourceId;
                Bm2 = zod.GetBitmap();
            }
            if(blue)
                ColorText = Color.Blue;
        }

        public CellAspectTable(SkyInstanceNameValue instance1, SkyInstanceNameValue instance2, bool full = false) : this()
        {
            // Matches whichever side of the stored aspect names the other planet, so the lookup
            // works in either order.
            var asp = instance1.ListAspectInfo.FirstOrDefault(a => string.Equals(a.Object1, instance2.Instance.SkyInstanceNameEnum) || string.Equals(a.Object2, instance2.Instance.SkyInstanceNameEnum));
            if (asp == null)
            {
                // The shortest arc between two longitudes, e.g. 350 and 10 gives 20, not 340.
                var delta = Math.Abs(instance1.Value - instance2.Value);
                var other = 360 - delta;
                delta = Math.Min(delta, other);
                TextValue = full ? StaticAstroData.ToDegreeMinute(delta) : Math.Round(delta, 0).ToString();
                ColorText = Color.LightGray;
            }
            else
            {
                // The aspect is drawn as an image only when it has no text symbol.
                if (asp.AspectSymvol == null)
                {
                    IdImage = asp.AspectVisualisation;
                    Bm = asp.AspectPart.AspectWork.GetBitmap();
                }
                else
                    TextSimvol = asp.AspectSymvol;
                TextValue = full ? StaticAstroData.ToDegreeMinute(asp.AspectPart.DeltaValue) : asp.AspectValue;
                TextWhen = ((char)((int)asp.AspectPart.AspTime)).ToString();
                ColorText = asp.AspectPart.AspectWork.PaintInst.Color;
            }
        }

        public CellAspectTable(SkyInstanceNameValue instance, KeyValuePair<HouseSetting, double> item, bool full = false, bool isSecondHouse = false) : this()
        {
            // House aspects must also match which chart's houses are meant, since both charts can
            // have the same house name.
            var asp = instance.ListAspectInfo.FirstOrDefault(a => string.Equals(a.Object2, item.Key.HomeNameEng) && a.SecondHouse == isSecondHouse);
            if (asp == null)
            {
                var delta = Math.Abs(instance.Value - item.Value);
                var other = 360 - delta;
                delta = Math.Min(delta, other);
                TextValue = full ? StaticAstroData.ToDegreeMinute(delta) : Math.Round(delta, 0).ToString();
                ColorText = Color.LightGray;
            }
            else
            {
                if (asp.AspectSymvol == null)
                {
                    IdImage = asp.AspectVisualisation;
                    Bm = asp.AspectPart.AspectWork.GetBitmap();
                }
                else
                    TextSimvol = asp.AspectSymvol;
                TextValue = full ? StaticAstroData.ToDegreeMinute(asp.AspectPart.DeltaValue) : asp.AspectValue;
                TextWhen = ((char)((int)asp.AspectPart.AspTime)).ToString();
                ColorText = asp.AspectPart.AspectWork.PaintInst.Color;
            }
        }

        /// <summary>
        /// House to house cells never carry an aspect, only the distance in gray.
        /// </summary>
        public CellAspectTable(KeyValuePair<HouseSetting, double> item, KeyValuePair<HouseSetting, double> item2, bool full = false) : this()
        {
            var delta = Math.Abs(item.Value - item2.Value);
            var other = 360 - delta;
            delta = Math.Min(delta, other);
            TextValue = full ? StaticAstroData.ToDegreeMinute(delta) : Math.Round(delta, 0).ToString();
            ColorText = Color.LightGray;
        }

        #endregion

        #region Public Properties

        public int IdImage { get; private set; }

        public int IdImage2 { get; private set; }

        public string TextSimvol { get; private set; }

        public string TextValue { get; private set; }

        public string TextValue2 { get; private set; }

        public string TextWhen { get; private set; }

        public Color ColorText { get; private set; }

        public Bitmap Bm { get; private set; }
        public Bitmap Bm2 { get; private set; }

        #endregion
    }
}
