namespace AstrologicalChartsFree;
using System;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.Views;

/// <summary>
/// Settings list adapter: row 0 picks the chart background and dark mode, row 1 the zodiac line
/// style, rows 2 to 5 the fire, earth, air and water colours, and every later row one aspect's line
/// colour.
/// </summary>
public class AspectColorAdapter : BaseAdapter<Aspect> {
    Android.App.Activity act;
    int idColor;

    System.Collections.Generic.List<Aspect> aspects = new System.Collections.Generic.List<Aspect>();

    public AspectColorAdapter(Android.App.Activity context) {
        act = context;

        // Six placeholder entries are added first so the full aspect list lines up with the rows
        // after the six fixed settings rows. Rows 0 to 5 never read these entries; row 6 shows
        // ListAspect[0].
        aspects.Add(Aspect.ListAspect[0]);
        aspects.Add(Aspect.ListAspect[1]);
        aspects.Add(Aspect.ListAspect[2]);
        aspects.Add(Aspect.ListAspect[3]);
        aspects.Add(Aspect.ListAspect[4]);
        aspects.Add(Aspect.ListAspect[5]);

        aspects.AddRange(Aspect.ListAspect);
    }
    /// <summary>
    /// The position doubles as the id, so ids are stable only while the row layout stays fixed.
    /// </summary>
    public override long GetItemId(int position) {
        return position;
    }
    public override Aspect this[int position] => aspects[position];

    public override int Count => aspects.Count; 
    /// <summary>
    /// No view is ever reused: every call inflates a fresh layout and attaches new handlers.
    /// Checked state is set before the handlers are attached, so the initial selection does not
    /// write a setting back.
    /// </summary>
    public override View GetView(int position, View convertView, ViewGroup parent) {
        View view;

        if (position > 0 && position < 6) {
            if (position == 1) {
                view = act.LayoutInflater.Inflate(Resource.Layout.AspectZodiacColorsItem, null);
                RadioButton rbRainbow = view.FindViewById<RadioButton>(Resource.Id.rbRainbow),
                            rbSimple = view.FindViewById<RadioButton>(Resource.Id.rbSimple),
                            rbMono = view.FindViewById<RadioButton>(Resource.Id.rbMono);

                // A stored value outside 0 to 2 leaves no button checked.
                int i = SettingsDataContext.Sdc["ZodLines"].ObjToInt();

                switch (i) {
                    case 0: rbRainbow.Checked = true;   break;
                    case 1: rbSimple.Checked = true;    break;
                    case 2: rbMono.Checked = true;      break;
                }

                // Each handler fires only for the button becoming checked, so the button being
                // unchecked in the same group does not also write.
                rbRainbow.CheckedChange += (object sender, RadioButton.CheckedChangeEventArgs e) => {
                    if (e.IsChecked)
                        SettingsDataContext.SetInt("ZodLines", 0);
                };

                rbSimple.CheckedChange += (object sender, RadioButton.CheckedChangeEventArgs e) => {
                    if (e.IsChecked)
                        SettingsDataContext.SetInt("ZodLines", 1);
                };

                rbMono.CheckedChange += (object sender, RadioButton.CheckedChangeEventArgs e) => {
                    if (e.IsChecked)
                        SettingsDataContext.SetInt("ZodLines", 2);
                };

            } else {
                view = act.LayoutInflater.Inflate(Resource.Layout.AspectColorsItem, null);

                TextView tvElement = view.FindViewById<TextView>(Resource.Id.tvElem);
                RadioButton
                    rbAqua = view.FindViewById<RadioButton>(Resource.Id.rbAqua),
                    rbDeepPink = view.FindViewById<RadioButton>(Resource.Id.rbDeepPink),
                    rbGreen = view.FindViewById<RadioButton>(Resource.Id.rbGreen),
                    rbRed = view.FindViewById<RadioButton>(Resource.Id.rbRed),
                    rbOrange = view.FindViewById<RadioButton>(Resource.Id.rbOrange),
                    rbYellow = view.FindViewById<RadioButton>(Resource.Id.rbYellow);

                // The array order matches colour ids 0 to 5 only as used in the switch below. The
                // handlers rely on each button's Tag holding its id as text, not on this order.
                RadioButton[] rbs = new RadioButton[] { rbYellow, rbOrange, rbDeepPink, rbRed,
                                                        rbAqua, rbGreen};

                int color;

                if (position == 2) {
                    color = Zodiac.FireColor;
                    tvElement.Text = act.GetString(Resource.String.fire);
                } else if (position == 3) {
                    color = Zodiac.EarthColor;
                    tvElement.Text = act.GetString(Resource.String.earth);
                } else if (position == 4) {
                    color = Zodiac.AirColor;
                    tvElement.Text = act.GetString(Resource.String.air);
                } else {
                    color = Zodiac.WaterColor;
                    tvElement.Text = act.GetString(Resource.String.water);
                }

                // Element colours use the first six aspect colour ids. Any other stored value
                // leaves the group with nothing checked.
                switch (color) {
                    case 0: rbYellow.Checked = true;break;
                    case 1: rbOrange.Checked = true;break;
                    case 2: rbDeepPink.Checked = true;break;
                    case 3: rbRed.Checked = true;break;
                    case 4: rbAqua.Checked = true;break;
                    case 5: rbGreen.Checked = true;break;
                }

                if (position == 2) {
                    foreach (RadioButton rb in rbs)
                        rb.CheckedChange += (object sender, RadioButton.CheckedChangeEventArgs e) => {
                            if (e.IsChecked)
                                Zodiac.FireColor = Convert.ToInt32(rb.Tag.ToString());
                        };
                } else if (position == 3) {
                    foreach (RadioButton rb in rbs)
                        rb.CheckedChange += (object sender, RadioButton.CheckedChangeEventArgs e) => {
                            if (e.IsChecked)
                                Zodiac.EarthColor = Convert.ToInt32(rb.Tag.ToString());
                        };
                } else if (position == 4) {
                    foreach (RadioButton rb in rbs)
                        rb.CheckedChange += (object sender, RadioButton.CheckedChangeEventArgs e) => {
                            if (e.IsChecked)
                                Zodiac.AirColor = Convert.ToInt32(rb.Tag.ToString());
                        };
                } else {
                    foreach (RadioButton rb in rbs)
                        rb.CheckedChange += (object sender, RadioButton.CheckedChangeEventArgs e) => {
                            if (e.IsChecked)
                                Zodiac.WaterColor = Convert.ToInt32(rb.Tag.ToString());
                        };
                }
            }

        } else { // aspects colors
            // Row 0 uses the background layout. Aspect rows use a layout with eight swatches whose
            // ids rb1 to rb8 must exist in both layouts.
            view = position > 0 ? act.LayoutInflater.Inflate(Resource.Layout.AspectColor2Item, null) :
                                  act.LayoutInflater.Inflate(Resource.Layout.SelectBackColorItem, null);

            RadioButton rb1 = view.FindViewById<RadioButton>(Resource.Id.rb1),
                        rb2 = view.FindViewById<RadioButton>(Resource.Id.rb2),
                        rb3 = view.FindViewById<RadioButton>(Resource.Id.rb3),
                        rb4 = view.FindViewById<RadioButton>(Resource.Id.rb4),
                        rb5 = view.FindViewById<RadioButton>(Resource.Id.rb5),
                        rb6 = view.FindViewById<RadioButton>(Resource.Id.rb6),
                        rb7 = view.FindViewById<RadioButton>(Resource.Id.rb7),
                        rb8 = view.FindViewById<RadioButton>(Resource.Id.rb8);

            if (position > 0) {
                Aspect asp = aspects[position];
                TextView tvAsp = view.FindViewById<TextView>(Resource.Id.tvAsp);
                tvAsp.Text = asp.NameAngle;

                // Each statement holds two steps: a conditional check, then an unconditional
                // handler attachment. Swatch rbN stands for colour id N-1 in
                // ColorAspect.ListColorAspect.
                if (asp.IdColor == 0) rb1.Checked = true; rb1.CheckedChange += (object sender, RadioButton.CheckedChangeEventArgs e) => {
                    if (e.IsChecked)
                        asp.IdColor= 0;
                };
                if (asp.IdColor == 1) rb2.Checked = true; rb2.CheckedChange += (object sender, RadioButton.CheckedChangeEventArgs e) => {
                    if (e.IsChecked)
                        asp.IdColor=1;
                };
                if (asp.IdColor == 2) rb3.Checked = true; rb3.CheckedChange += (object sender, RadioButton.CheckedChangeEventArgs e) => {
                    if (e.IsChecked)
                        asp.IdColor = 2;
                };
                if (asp.IdColor == 3) rb4.Checked = true; rb4.CheckedChange += (object sender, RadioButton.CheckedChangeEventArgs e) => {
                    if (e.IsChecked)
                        asp.IdColor = 3;
                };
                if (asp.IdColor == 4) rb5.Checked = true; rb5.CheckedChange += (object sender, RadioButton.CheckedChangeEventArgs e) => {
                    if (e.IsChecked)
                        asp.IdColor = 4;
                };
                if (asp.IdColor == 5) rb6.Checked = true; rb6.CheckedChange += (object sender, RadioButton.CheckedChangeEventArgs e) => {
                    if (e.IsChecked)
                        asp.IdColor = 5;
                };
                if (asp.IdColor == 6) rb7.Checked = true; rb7.CheckedChange += (object sender, RadioButton.CheckedChangeEventArgs e) => {
                    if (e.IsChecked)
                        asp.IdColor = 6;
                };
                if (asp.IdColor == 7) rb8.Checked = true; rb8.CheckedChange += (object sender, RadioButton.CheckedChangeEventArgs e) => {
                    if (e.IsChecked)
                        asp.IdColor = 7;
                };

            } else {
                // background colors
                idColor = SettingsDataContext.Sdc["Background"].ObjToInt();

                RadioButton rbLight = view.FindViewById<RadioButton>(Resource.Id.rbLight),
                            rbDark = view.FindViewById<RadioButton>(Resource.Id.rbDark);
                if (idColor > 7) {
                    rbDark.Checked = true;
                } else {
                    rbLight.Checked = true;
                }

                rbLight.CheckedChange += (object sender, RadioButton.CheckedChangeEventArgs e) => {
                    if (e.IsChecked) {
                        // The value is changed only when it is currently dark, so selecting light
                        // twice never subtracts 8 a second time.
                        if (idColor > 7) {
                            idColor -= 8;
                            SettingsDataContext.SetInt("Background", idColor);
                            StaticAstroData.IsDarkMode = false;
                        }
                    }
                };

                rbDark.CheckedChange += (object sender, RadioButton.CheckedChangeEventArgs e) => {
                    if (e.IsChecked) {
                        // The 8 is added only once. The value is saved and dark mode set even when
                        // it was already dark.
                        if (idColor < 8) {
                            idColor += 8;
                        }
                        SettingsDataContext.SetInt("Background", idColor);
                        StaticAstroData.IsDarkMode = true;
                    }
                };

                // Strip the dark flag to find which swatch to preselect. For example, stored 13
                // gives id 5, Thistle.
                int id = idColor;
                if (idColor > 7) id -= 8;

                rb1.SetBackgroundColor(Color.White);
                if (id == 0) rb1.Checked = true;
                rb1.CheckedChange += (object sender, RadioButton.CheckedChangeEventArgs e) => {
                    if (e.IsChecked) {
                        // The swatch keeps the current mode by re-adding 8 when dark is checked.
                        // It also updates the idColor field, so the light and dark handlers
                        // work from the swatch chosen last.
                        idColor = rbDark.Checked ? 8 : 0;
                        SettingsDataContext.SetInt("Background", idColor);
                        StaticAstroData.Background = Color.White;
                    }
                };

                rb2.SetBackgroundColor(Color.Beige);
                if (id == 1) rb2.Checked = true;
                rb2.CheckedChange += (object sender, RadioButton.CheckedChangeEventArgs e) => {
                    if (e.IsChecked) {
                        idColor = rbDark.Checked ? 9 : 1;
                        SettingsDataContext.SetInt("Background", idColor);
                        StaticAstroData.Background = Color.Beige;
                    }
                };

                rb3.SetBackgroundColor(Color.LightYellow);
                if (id == 2) rb3.Checked = true;
                rb3.CheckedChange += (object sender, RadioButton.CheckedChangeEventArgs e) => {
                    if (e.IsChecked) {
                        idColor = rbDark.Checked ? 10 : 2;
                        SettingsDataContext.SetInt("Background", idColor);
                        StaticAstroData.Background = Color.LightYellow;
                    }
                };

                rb4.SetBackgroundColor(Color.Bisque);
                if (id == 3) rb4.Checked = true;
                rb4.CheckedChange += (object sender, RadioButton.CheckedChangeEventArgs e) => {
                    if (e.IsChecked) {
                        idColor = rbDark.Checked ? 11 : 3;
                        SettingsDataContext.SetInt("Background", idColor);
                        StaticAstroData.Background = Color.Bisque;
                    }
                };

                rb5.SetBackgroundColor(Color.PaleGoldenrod);
                if (id == 4) rb5.Checked = true;
                rb5.CheckedChange += (object sender, RadioButton.CheckedChangeEventArgs e) => {
                    if (e.IsChecked) {
                        idColor = rbDark.Checked ? 12 : 4;
                        SettingsDataContext.SetInt("Background", idColor);
                        StaticAstroData.Background = Color.PaleGoldenrod;
                    }
                };

                rb6.SetBackgroundColor(Color.Thistle);
                if (id == 5) rb6.Checked = true;
                rb6.CheckedChange += (object sender, RadioButton.CheckedChangeEventArgs e) => {
                    if (e.IsChecked) {
                        idColor = rbDark.Checked ? 13 : 5;
                        SettingsDataContext.SetInt("Background", idColor);
                        StaticAstroData.Background = Color.Thistle;
                    }
                };

                rb7.SetBackgroundColor(Color.LightCyan);
                if (id == 6) rb7.Checked = true;
                rb7.CheckedChange += (object sender, RadioButton.CheckedChangeEventArgs e) => {
                    if (e.IsChecked) {
                        idColor = rbDark.Checked ? 14 : 6;
                        SettingsDataContext.SetInt("Background", idColor);
                        StaticAstroData.Background = Color.LightCyan;
                    }
                };

                rb8.SetBackgroundColor(Color.LightBlue);
                if (id == 7) rb8.Checked = true;
                rb8.CheckedChange += (object sender, RadioButton.CheckedChangeEventArgs e) => {
                    if (e.IsChecked) {
                        idColor = rbDark.Checked ? 15 : 7;
                        SettingsDataContext.SetInt("Background", idColor);
                        StaticAstroData.Background = Color.LightBlue;
                    }
                };
            }
        }

        return view;
    }
}
