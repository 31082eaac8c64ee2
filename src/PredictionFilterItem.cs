using Android.Graphics;
using Android.App;
using System;
using System.Linq;
using System.Text;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// One entry in the prediction filter, showing either an icon (ResId) or text with a colour.
    /// </summary>
    public class PredictionFilterItem
    {
        public Color TextColor { get; private set; }
        public int ResId { get; private set; }
        public string Text { get; private set; }
        public string Id { get; private set; }

        /// <summary>
        /// Object items show only an icon; their Text and TextColor stay unset.
        /// </summary>
        public PredictionFilterItem(SkyInstanceNameValue instance)
        {
            ResId = instance.ResId;
            Id = instance.Instance.SkyInstanceNameEnum;
        }

        /// <summary>
        /// House items show text, in blue when asked and in a colour that suits the theme.
        /// </summary>
        public PredictionFilterItem(HouseSetting instance, bool blue = false)
        {
            Id = ((int)instance.Home).ToString();
            Text = instance.HomeNameShort;
            if (blue)
            {
                if (StaticAstroData.IsDarkMode)
                    TextColor = Color.RoyalBlue;
                else
                    TextColor = Color.Blue;
            }
            else 
            {
                if (StaticAstroData.IsDarkMode)
                    TextColor = Color.White;
                else
                    TextColor = Color.Black;
            }
        }

        public PredictionFilterItem(Aspect aspect)
        {
            // An aspect with an icon shows only the icon; otherwise its symbol is shown, coloured
            // by its paint when there is one.
            if (aspect.ResourceId > 0)
            {
                ResId = aspect.ResourceId;
            }
            else
            {
                Text = aspect.Symvol;
                if (aspect.PaintInst != null)
                {
                    TextColor = aspect.PaintInst.Color;
                }
            }
            Id = aspect.TypeName;
        }

        /// <summary>
        /// The "All" entry; its Id stays null, so it can be told apart from real filters.
        /// </summary>
        public PredictionFilterItem()
        {
            Text = Application.Context.GetString(Resource.String.All);
            if (StaticAstroData.IsDarkMode)
                TextColor = Color.White;
            else
                TextColor = Color.Black;
        }
    }
}
