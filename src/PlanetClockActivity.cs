using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsFree {
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class PlanetClockActivity : ThemeTextActivity {
        /// <summary>
        /// Order in which planets rule successive hours; NextPlanet wraps from Mars back to Sun.
        /// </summary>
        public static readonly List<Planet> planetSequence = new List<Planet>() {
            Planet.Sun, Planet.Venus, Planet.Mercury, Planet.Moon, Planet.Saturn, Planet.Jupiter, Planet.Mars };
        /// <summary>
        /// The first day hour after sunrise is ruled by the planet of that weekday.
        /// </summary>
        public static readonly Dictionary<DayOfWeek, Planet> dayOfWeekPlanet = new Dictionary<DayOfWeek, Planet>() {
            { DayOfWeek.Monday, Planet.Moon },
            { DayOfWeek.Tuesday, Planet.Mars },
            { DayOfWeek.Wednesday, Planet.Mercury },
            { DayOfWeek.Thursday, Planet.Jupiter },
            { DayOfWeek.Friday, Planet.Venus },
            { DayOfWeek.Saturday, Planet.Saturn },
            { DayOfWeek.Sunday, Planet.Sun },
        };
        private List<PlanetClockLine> lines = new List<PlanetClockLine>();

        /// <summary>
        /// return Planet next after p
        /// </summary>
        public static Planet NextPlanet(Planet p) {
            int ind = planetSequence.IndexOf(p);
            if (ind == planetSequence.Count - 1) {
                return planetSequence[0];
            }
            else {
                return planetSequence[ind + 1];
            }
        }

        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);

            ListView lv = new ListView(this);
            SetContentView(lv);

            DateTime dtNow;
            double gmt;
            HomesBase homes;

            if (StaticAstroData.IsNatal) {
                dtNow = StaticAstroData.PeopleBirthday;
                gmt = StaticAstroData.PeopleGmt;
                homes = new HomesBase(dtNow, StaticAstroData.PeopleLat, StaticAstroData.PeopleLng);
            }
            else {
                dtNow = StaticAstroData.CurrentDateTime;
                gmt = StaticAstroData.CurrentGmt;
                homes = new HomesBase(dtNow, StaticAstroData.CurrentLat, StaticAstroData.CurrentLng);
            }

            IEnumerable<DayNight> dayNight = StaticAstroData.Adc.GetDayNight(dtNow, gmt, homes);
            DateTime firstDay = StaticAstroData.Adc.GetFirstSolarDay(dtNow, gmt, homes);

            // Starts the table at the last sunrise not later than the chart time, so the current
            // hour falls in the listed range.
            DayNight rise = dayNight.LastOrDefault(t => t.State == DayState.SunRice && t.TimeValue <= dtNow);
            if (rise != null) {
                // Day number counted from the first solar day, split into 30-day periods; e.g. 65
                // days gives period 3, day 6.
                int day = (int)Math.Round((rise.TimeValue - firstDay).TotalDays, 0);
                int period = day / 30;
                day = day - period * 30 + 1;//максимум 30 дней в периоде
                period++;

                lines.Add(new PlanetClockLine(rise.TimeValue, day, period));//восход в таблицу клепсидры

                DayNight sett = dayNight.FirstOrDefault(t => t.State == DayState.SunSet && t.TimeValue > rise.TimeValue);
                if (sett != null)//новый день продолжается после заката
                {
                    DateTime date1 = rise.TimeValue;
                    DateTime date2 = sett.TimeValue;
                    // Uses only hour and minute, so the day span must not cross midnight. E.g.
                    // rise 06:00, set 18:00 gives 60 minutes per planetary hour.
                    double date_diff = ((date2.Hour * 60 + date2.Minute) - (date1.Hour * 60 + date1.Minute)) / (double)12;//12 столбцов
                    Planet planetOfDay = dayOfWeekPlanet[date1.DayOfWeek];
                    Planet p = planetOfDay;

                    // Header line holding the day and period comes first, then twelve day hours
                    // numbered 1 to 12.
                    lines.Add(new PlanetClockLine(1, date1, planetOfDay));//добавляем первую строку в таблицу клепсидры

                    for (int j = 1; j < 12; j++)//и строка восхода, и закат содержат время для начала отсчета
                    {
                        p = NextPlanet(p);
                        lines.Add(new PlanetClockLine(j + 1, date1.AddMinutes(j * date_diff), p));
                    }
                    DayNight rise2 = dayNight.FirstOrDefault(t => t.State == DayState.SunRice && t.TimeValue > sett.TimeValue);
                    if (rise2 != null)
                    {
                        DateTime dt1 = rise2.TimeValue;
                        // Adding 1440 minutes covers the night crossing midnight; e.g. set 18:00,
                        // rise 06:00 gives (360-1080+1440)/12 = 60.
                        double dateDiff = ((dt1.Hour * 60 + dt1.Minute) - (date2.Hour * 60 + date2.Minute) + 1440) / (double)12;
                        // Night hours carry on from the last day hour's planet, numbered 13 to 24.
                        p = NextPlanet(p);
                        lines.Add(new PlanetClockLine(13, date2, p));
                        for (int i = 1; i < 12; i++) {
                            p = NextPlanet(p);
                            lines.Add(new PlanetClockLine((i + 13), date2.AddMinutes(i * dateDiff), p));
                        }

                        DayNight sett2 = dayNight.FirstOrDefault(t => t.State == DayState.SunSet && t.TimeValue > rise2.TimeValue);
                        //новый день начался с восхода
                        if (sett2 != null) {
                            // After period 13 the count restarts only when the Sun value is below
                            // 2; otherwise the day keeps counting inside period 13.
                            if (period == 13) {//начнем отсчет заново
                                Ephemerides sun_m = StaticAstroData.Adc.GetEphemeridesMidle(rise2.TimeValue, gmt);
                                if (sun_m.Sun < 2) {
                                    day = period = 1;//начнем отсчет заново
                                }
                                else {
                                    day++;
                                }
                            }
                            else if (day == 30) {
                                day = 1;
                                period++;
                            }
                            else
                                day++;

                            lines.Add(new PlanetClockLine(rise2.TimeValue, day, period));//новый день

                            DateTime dt2 = sett2.TimeValue;
                            double dif = ((dt2.Hour * 60 + dt2.Minute) - (dt1.Hour * 60 + dt1.Minute)) / (double)12;//12 столбцов
                            // The second day again starts from its weekday planet, not from where
                            // the night sequence stopped.
                            Planet p1 = dayOfWeekPlanet[dt1.DayOfWeek];
                            p = p1;
                            lines.Add(new PlanetClockLine(1, dt1, p1));//добавляем первую строку в таблицу клепсидры

                            for (int j = 1; j < 12; j++)//и строка восхода, и закат содержат время для начала отсчета
                            {
                                p = NextPlanet(p);
                                lines.Add(new PlanetClockLine(j + 1, dt1.AddMinutes(j * dif), p));
                            }
                            DayNight rise3 = dayNight.FirstOrDefault(t => t.State == DayState.SunRice && t.TimeValue > sett2.TimeValue);
                            if (rise3 != null)
                            {
                                DateTime dt3 = rise3.TimeValue;
                                double dateDiff3 = ((dt3.Hour * 60 + dt3.Minute) - (dt2.Hour * 60 + dt2.Minute) + 1440) / (double)12;
                                p = NextPlanet(p);
                                lines.Add(new PlanetClockLine(13, dt2, p));
                                for (int i = 1; i < 12; i++) {
                                    p = NextPlanet(p);
                                    lines.Add(new PlanetClockLine(i + 13, dt2.AddMinutes(i * dateDiff3), p));
                                }
                            }
                        }
                    }
                }
            }

            // The current hour is the last line starting before the chart time; if none is found,
            // no adapter is set and the list stays empty.
            var currentLine = lines.LastOrDefault(l => l.DateTimeValue < dtNow);
            if (currentLine != null) {
                int currentLineIndex = lines.IndexOf(currentLine);

                lv.Adapter = new PlanetClockLineAdapter(this, lines, currentLineIndex);

                lv.SetItemChecked(currentLineIndex, true);

                lv.SetSelection(currentLineIndex);
            }
        }

    }
}
