using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static AstrologicalChartsFree.Tests.ScreenText;

namespace AstrologicalChartsFree.Tests
{
    /// <summary>
    /// Jobs 1 to 3 on the device: the chart of the moment on opening, stepping it by the intervals
    /// the interval dialogs set, and the chart types and options of the chart-type screen.
    /// </summary>
    public class ChartJobsTests
    {
        [Fact]
        public void TheAppOpensOnTheWheelOfTheCurrentMomentUnderItsName()
        {
            using (var device = new DeviceSession())
            {
                string screen = device.Run()[0];

                Assert.StartsWith("== AstroChartActivity \"Astrological Charts\"", screen);
                DateTime shown = DateTime.Parse(Text(screen, "tvChartDate"), CultureInfo.CurrentCulture);
                Assert.InRange((DateTime.Now - shown).TotalMinutes, -1, 2);
                // The wheel numbers its twelve houses; the list holds ten planets and twelve cusps.
                for (int house = 1; house <= 12; house++)
                    Assert.Matches("\n  \"" + house + "\" [0-9-]+,[0-9-]+\n", screen);
                Assert.Contains("\n  21: XII | ", screen);
            }
        }

        [Fact]
        public void IntervalDialogsSetTheMultipliedStepsOfTheButtons()
        {
            using (var device = new DeviceSession())
            {
                // Button 1: minutes ×5 (row 2 of the multipliers); button 2: hours ×4 (row 3); then
                // button 1: a week.
                var screens = device.Run("click btnIntrv1", "item ListView 0", "item ListView 2", "click btnForward1",
                    "click btnIntrv2", "item ListView 1", "item ListView 3", "click btnBack2",
                    "click btnIntrv1", "item ListView 3", "click btnForward1");

                Assert.Contains("-- AlertDialog \"Minute ✕\"", screens[2]);
                Assert.Equal("Minute✕5", Text(screens[3], "btnIntrv1"));
                Assert.Equal("Hour✕4", Text(screens[7], "btnIntrv2"));
                Assert.Equal("Week", Text(screens[10], "btnIntrv1"));
                DateTime start = ChartDate(screens[0]);
                Assert.Equal(start.AddMinutes(5), ChartDate(screens[4]));
                Assert.Equal(start.AddMinutes(5).AddHours(-4), ChartDate(screens[8]));
                Assert.Equal(start.AddMinutes(5).AddHours(-4).AddDays(7), ChartDate(screens[11]));
            }
        }

        [Fact]
        public void ReturnsChartOnTheTabletShowsTheSunBackAtItsNatalPlace()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run(true, "menu item_search_natal", "item lvNatalSearchDialog 0",
                    "menu item_chart_type", "item listView1 9", "menu home", "menu item_search_natal", "item lvNatalSearchDialog 3");

                Assert.StartsWith("== ChartSelectorTabletActivityLight", screens[3].Split('\n')[1]);
                Assert.Contains("*9: Returns", screens[4]);
                Assert.StartsWith("== AstroChartActivity", screens[5].Split('\n')[1]);
                // Natal Sun 6°05' Leo; in the solar return the Sun is at the same degree.
                string[] sun = ChartRow(screens[5], 0).Split(" | ");
                Assert.Equal("6°05'", sun[0]);
                Assert.Equal("6°05'", sun[2]);
                // Another person found on the main screen gets their own return (Sun 9°41' Virgo).
                sun = ChartRow(screens[7], 0).Split(" | ");
                Assert.Equal("9°41'", sun[0]);
                Assert.Equal("9°41'", sun[2]);
            }
        }

        [Fact]
        public void FullVersionChartTypesAreNotAppliedAndTheOptionsAreKeptAfterARestart()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run("menu item_chart_type", "item listView1 4", "item spProgresHouses 1",
                    "item spYearProgr 2", "click chbRevDirection", "menu home");

                Assert.Contains("toast: Reverse direction (full version)", screens[5]);
                // Still the radix of the moment: one column of positions and houses.
                Assert.Equal(2, ChartRow(screens[6], 0).Split(" | ").Length);

                string selector = device.Run("menu item_chart_type")[1];
                Assert.Contains("\n  *0: Natal chart", selector);
                Assert.Contains("#spProgresHouses Spinner [1]", selector);
                Assert.Contains("#spYearProgr Spinner [2]", selector);
            }
        }
    }
}
