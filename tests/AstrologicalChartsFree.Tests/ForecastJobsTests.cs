using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static AstrologicalChartsFree.Tests.ScreenText;

namespace AstrologicalChartsFree.Tests
{
    /// <summary>
    /// The forecast jobs on the device, from the main screen's menu: dates of exact aspects (and
    /// moving the chart to one), a reminder of one, retrograde stations, planetary hours.
    /// </summary>
    public class ForecastJobsTests
    {
        [Fact]
        public void TransitDatesFilteredToSunOnSunGiveTheSolarReturnAndMoveTheChartThere()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run("menu item_search_natal", "item lvNatalSearchDialog 0",
                    "menu item_chart_type", "item listView1 1", "menu home", "menu item_predictions",
                    "item spTransit 1", "item spNatal 1", "item spAspect 1", "item listView1 0", "menu 1",
                    "back", "menu 3");

                Assert.True(Rows(screens[6], "listView1").Length > 100);
                // Transiting Sun conjunct natal Sun (6°05' Leo) comes once a year, on 29 or 30 July.
                string[] rows = Rows(screens[9], "listView1");
                Assert.Single(rows);
                DateTime date = Date(rows[0]);
                Assert.True(date.Month == 7 && (date.Day == 29 || date.Day == 30), rows[0]);
                Assert.Contains("Conjunction Transit Sun - Natal Sun", screens[11]);
                // On the main screen at that moment the transiting Sun stands on the natal Sun.
                Assert.StartsWith("== AstroChartActivity", screens[13].Split('\n')[1]);
                Assert.EndsWith(" – " + rows[0], Text(screens[13], "tvChartDate"));
                string[] sun = Rows(screens[13], "lvChartObjects")[0].Split(" | ");
                Assert.Equal(sun[0], sun[2]);
            }
        }

        [Fact]
        public void UncheckingByPlanetDropsTheMoonWhoseFilterStillFindsItsDates()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run("menu item_search_natal", "item lvNatalSearchDialog 0",
                    "menu item_predictions", "click checkBoxPlaned", "item spTransit 2", "item listView1 0", "menu 1");

                int all = Rows(screens[3], "listView1").Length;
                int withoutMoon = Rows(screens[4], "listView1").Length;
                Assert.True(withoutMoon < all);
                Assert.Equal(all - withoutMoon, Rows(screens[5], "listView1").Length);
                // The first date left is the Moon's aspect to a natal planet or its entry into a
                // natal house, whichever comes first from now.
                Assert.Matches("0: (\\w+ Transit Moon - |Transit Moon in \\d+ house)", screens[7]);
            }
        }

        [Fact]
        public void DirectionsTimeDirectedPlanetsOnNatalCuspsAndDirectedCuspsOnNatalPlanets()
        {
            using (var device = new DeviceSession())
            {
                // Directions move everything a degree a year; the chart is stepped back to 2025.
                var commands = new[] { "menu item_search_natal", "item lvNatalSearchDialog 0", "menu item_chart_type",
                    "item listView1 6", "menu home", "click btnIntrv1", "item ListView 5" }
                    .Concat(Enumerable.Repeat("click btnBack1", DateTime.Now.Year - 2025))
                    .Concat(new[] { "menu item_predictions", "item spTransit 11", "item listView1 0", "menu 1" }).ToArray();
                var screens = device.Run(commands);

                int n = commands.Length;
                // A yearly step brings no date back a year later at the same day and minute.
                string[] rows = Rows(screens[n - 3], "listView1");
                var days = rows.Select(r => Date(r).ToString("MM-dd HH:mm", CultureInfo.InvariantCulture)).ToList();
                Assert.Equal(days.Count, days.Distinct().Count());
                // Saturn (11°34' Leo) reaches the natal 5th cusp (1°14' Scorpio) at 79.7 years.
                Assert.Contains(rows, r => r.StartsWith("V | ") && Date(r).Date == new DateTime(2027, 3, 27));
                // The directed Ascendant (19°02' Cancer) reaches natal Neptune (8°27' Libra) at 79.4 years.
                Assert.Equal(new DateTime(2026, 12, 24), Date(Rows(screens[n - 2], "listView1")[0]).Date);
                Assert.Contains("Conjunction 1 house (directions) - Natal Neptune", screens[n]);
            }
        }

        [Fact]
        public void MovingNeedsARowAndBackWithOneAsksBeforeMovingTheChart()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run("menu item_predictions", "menu 3", "item listView1 2", "back",
                    "dialog negative", "menu item_predictions", "item listView1 2", "back", "dialog positive");

                Assert.Contains("toast: No item selected", screens[2]);
                Assert.Contains("\"Move chart to this date?\"", screens[4]);
                Assert.Equal(Text(screens[0], "tvChartDate"), Text(screens[5], "tvChartDate"));
                Assert.Equal(Rows(screens[6], "listView1")[2], Text(screens[9], "tvChartDate"));
            }
        }

        [Fact]
        public void ReminderOfAnEventIsSetForTheChosenDayAndPostsItsNotification()
        {
            using (var device = new DeviceSession())
            {
                // Row 5 of the Sun's conjunctions is weeks ahead; the right arrow moves the reminder a day on.
                var screens = device.Run("menu item_predictions", "item spTransit 1", "item spAspect 1",
                    "item listView1 5", "menu 4", "text EditText New moon?", "click ImageButton:1",
                    "dialog positive", "alarms", "fire");

                DateTime day = Date(Rows(screens[3], "listView1")[5]).AddDays(1);
                Assert.Contains("TimePicker " + day.Hour + ":" + day.Minute.ToString("00"), screens[7]);
                var alarm = Regex.Match(screens[9], "alarm in \\d+s: AlarmReceiver idCode=(\\d+) message=(.*) title=New moon\\?");
                Assert.True(alarm.Success, screens[9]);
                Assert.Equal(day, Date(alarm.Groups[2].Value));
                Assert.Contains("notification " + alarm.Groups[1].Value + ": New moon?: " + alarm.Groups[2].Value, screens[10]);
            }
        }

        [Fact]
        public void ReminderIsRefusedWithoutARowAndForAPastEvent()
        {
            using (var device = new DeviceSession())
            {
                // Two days back the list starts with events already past.
                var screens = device.Run("click btnBack1", "click btnBack1", "menu item_predictions", "menu 4",
                    "item listView1 0", "menu 4", "alarms");

                Assert.Contains("toast: No item selected", screens[4]);
                Assert.Contains("toast: " + Rows(screens[3], "listView1")[0], screens[6]);
                Assert.DoesNotContain("-- AlertDialog", screens[6]);
                Assert.StartsWith("no alarms", screens[7].Split('\n')[1]);
            }
        }

        [Fact]
        public void RetrogradeStationsOfMercuryIn2025AreTheEphemerisOnesAndTheRangeIsKept()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run("menu item_retrograde", "click btnDate1", "date 2025 1 1", "click btnDate2",
                    "date 2025 12 31", "click btnCalc", "back", "menu item_retrograde", "back",
                    "menu item_settings", "item spZod 2", "back", "menu item_retrograde", "click btnCalc", "back",
                    "menu item_settings", "item spZod 4", "back", "menu item_retrograde", "click btnCalc");

                // Mercury turned retrograde on 15 Mar, 18 Jul and 9 Nov 2025 and direct on 7 Apr,
                // 11 Aug and 29 Nov, at about 9°35' Aries, 26°49' Pisces, 15°34' Leo, 4°14' Leo,
                // 6°51' Sagittarius and 20°42' Scorpio.
                Func<string, string[]> stations = screen => Rows(screen, "lvDates").Select(r => r.Split(" | "))
                    .Where(r => r[0] == "RS" || r[0] == "DS")
                    .Select(r => r[0] + " " + Date(r[1]).ToString("MM-dd", CultureInfo.InvariantCulture) + " " + r[3]).ToArray();
                Assert.Equal(new[] { "RS 03-15 9°34'", "DS 04-07 26°50'", "RS 07-18 15°34'", "DS 08-11 4°15'",
                    "RS 11-09 6°51'", "DS 11-29 20°43'" }, stations(screens[6]));
                Assert.Equal(new DateTime(2025, 1, 1), Date(Text(screens[8], "btnDate1")));
                Assert.Equal(new DateTime(2025, 12, 31), Date(Text(screens[8], "btnDate2")));
                // In the sidereal zodiacs of Fagan-Bradley and Raman (ayanamsa about 25°06' and
                // 22°46') each station stands that much earlier, the one of 29 Nov, found on the
                // same day as the slowing before it, included.
                Assert.Equal(new[] { "RS 03-15 14°28'", "DS 04-07 1°44'", "RS 07-18 20°28'", "DS 08-11 9°09'",
                    "RS 11-09 11°44'", "DS 11-29 25°37'" }, stations(screens[14]));
                Assert.Equal(new[] { "RS 03-15 16°48'", "DS 04-07 4°04'", "RS 07-18 22°48'", "DS 08-11 11°29'",
                    "RS 11-09 14°04'", "DS 11-29 27°57'" }, stations(screens[20]));
            }
        }

        [Fact]
        public void PlanetaryHoursOfABirthRunFromTheSunriseBeforeItInChaldeanOrder()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run("menu item_search_natal", "item lvNatalSearchDialog 0", "menu item_planet_clock");

                // Born on Wednesday 30 July 1947 at 04:10, before sunrise: the table starts on
                // Tuesday's sunrise (Mars) and goes on to Wednesday's (Mercury).
                string[] rows = Rows(screens[3], "ListView");
                Assert.Equal(50, rows.Length);
                string[] order = { "Sun", "Venus", "Mercury", "Moon", "Saturn", "Jupiter", "Mars" };
                for (int day = 0; day < 2; day++)
                {
                    var hours = rows.Skip(25 * day + 1).Take(24).Select(r => r.Split(" | ")).ToList();
                    Assert.Equal(Enumerable.Range(1, 24).Select(n => n.ToString()), hours.Select(h => h[0]));
                    Assert.Equal(day == 0 ? "Mars" : "Mercury", hours[0][1]);
                    for (int i = 1; i < 24; i++)
                        Assert.Equal(order[(Array.IndexOf(order, hours[i - 1][1]) + 1) % 7], hours[i][1]);
                }
                Assert.Equal(new DateTime(1947, 7, 29), Date(rows[1].Split(" | ")[2]).Date);
                Assert.InRange(new DateTime(1947, 7, 30, 4, 10, 0), Date(rows[23].Split(" | ")[2]), Date(rows[24].Split(" | ")[2]));
            }
        }

        [Fact]
        public void PlanetaryHoursOfTheCurrentMomentHoldTheChartTime()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run("menu item_planet_clock");

                DateTime now = Date(Text(screens[0], "tvChartDate"));
                string[] rows = Rows(screens[1], "ListView");
                Assert.Equal(50, rows.Length);
                Assert.InRange(now, Date(rows[1].Split(" | ")[2]), Date(rows[26].Split(" | ")[2]));
            }
        }

        /// <summary>A date the app wrote, in this process's culture (the device's), with any text before it.</summary>
        static DateTime Date(string text)
        {
            return DateTime.Parse(Regex.Match(text, "[\\d/.:\\- ]*\\d$").Value.Trim(), CultureInfo.CurrentCulture);
        }
    }
}
