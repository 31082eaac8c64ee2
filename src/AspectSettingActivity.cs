using System;

using Android.Widget;
using Android.Graphics;
using Android.Content.PM;
using Android.App;
using Android.OS;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// The activity handles rotation itself, so the chosen orb rule and button colours are kept.
    /// </summary>
    [Activity(ConfigurationChanges=ConfigChanges.ScreenSize|ConfigChanges.Orientation )]			
    public class AspectSettingActivity : ThemeTextActivity
    {
        ListView listAspects;
        Color enabledColor = Color.Gray, selectColor;
        AspectAdapter adapter;
        public string OrbInfo { get; private set; }

        /// <summary>
        /// The orb-rule label is chosen here, in the constructor. ChartTypes 1 to 3 each get their
        /// own text; 0, 4 and 5 and 6 to 8 share OrbInfo4; 9 and above get OrbInfo5.
        /// </summary>
        public AspectSettingActivity()
        {
            if (StaticAstroData.IsDarkMode) 
            { 
                selectColor = Color.White;
            }
            else selectColor = Color.Black;


            if (StaticAstroData.IsDualChart)
            {
                int resid;
                if (StaticAstroData.ChartTypes < 6)
                {
                    switch (StaticAstroData.ChartTypes)
                    {
                        case 1:
                            resid = Resource.String.OrbInfo1; 
                            break;
                        case 2:
                            resid = Resource.String.OrbInfo2; 
                            break;
                        case 3:
                            resid = Resource.String.OrbInfo3; 
                            break;
                        default:
                            resid = Resource.String.OrbInfo4; 
                            break;
                    }
                }
                else if (StaticAstroData.ChartTypes < 9)
                {
                    resid = Resource.String.OrbInfo4;
                }
                else resid = Resource.String.OrbInfo5;

                // Application.Context is used because the activity has no context of its own
                // before OnCreate.
                OrbInfo = Application.Context.GetString(resid);
            }
        }





        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (StaticAstroData.IsDualChart)
            {
                SetContentView(Resource.Layout.LayOrbsSetting2);
                listAspects = FindViewById<ListView>(Resource.Id.listOrbsSetting);
                Button btn1 = FindViewById<Button>(Resource.Id.btnOrb1to1);
                Button btn2to1 = FindViewById<Button>(Resource.Id.btnOrb2to1);

                listAspects.Adapter = adapter = new AspectAdapter(this, true);
                btn1.Text = GetString(Resource.String.OrbInfo);
                btn2to1.Text = OrbInfo;

                // Gray marks the rule that is not active. At start the 2-to-1 button is shown as
                // active, although the adapter's IsOrb2 value is not set here.
                btn1.SetTextColor(enabledColor);
                btn2to1.SetTextColor(selectColor);

                btn1.Click += (a, b) =>
                {
                    // Each click acts only on a real change of IsOrb2, so repeated taps cause no
                    // redraw.
                    if (adapter.IsOrb2)
                    {
                        btn1.SetTextColor(selectColor);
                        btn2to1.SetTextColor(enabledColor);

                        adapter.IsOrb2 = false;
                        adapter.NotifyDataSetChanged();
                    }
                };

                btn2to1.Click += (a, b) =>
                {

                    if (!adapter.IsOrb2)
                    {
                        btn1.SetTextColor(enabledColor);
                        btn2to1.SetTextColor(selectColor);

                        adapter.IsOrb2 = true;
                        adapter.NotifyDataSetChanged();
                    }
                };
            }
            else
            {
                // Single charts have no orb-rule choice; a plain list is the whole page.
                listAspects = new ListView(this);
                SetContentView(listAspects);
                listAspects.Adapter = adapter = new AspectAdapter(this, false);
            }

            
        }
    }
}
