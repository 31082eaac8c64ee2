using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static AstrologicalChartsFree.Tests.ScreenText;

namespace AstrologicalChartsFree.Tests
{
    /// <summary>
    /// The main chart screen on the device: the app starts from its launcher into it, draws the
    /// wheel, steps the moment and comes back from the screens of its menu.
    /// </summary>
    public class ChartScreenTests
    {
        [Fact]
        public void WheelOfAPersonPickedByNameDrawsTheEphemerisPositions()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run(true, "menu item_search_natal", "item lvNatalSearchDialog 0");

                Assert.StartsWith("== AstroChartActivity", screens[0]);
                Assert.Contains("0: Arnold Schwarzenegger", screens[1]);
                // Born 1947-07-30 04:10 at GMT+2, i.e. 02:10 UT; positions within the sign by
                // python3-ephem for that moment: Sun 6°05' Leo, Moon 3°31' Capricorn, Mars 20°06'
                // Gemini, Jupiter 17°59' Scorpio.
                string wheel = Block(screens[2], "ZodiacCircleTabletView");
                foreach (string position in new[] { "6°05'", "3°31'", "20°06'", "17°59'" })
                    Assert.Contains("\"" + position + "\"", wheel);
                Assert.Equal("Arnold Schwarzenegger 07/30/1947 04:10", Text(screens[2], "tvChartDate"));
            }
        }

        [Fact]
        public void StepButtonsMoveTheMomentByTheirIntervalsAndRedrawTheChart()
        {
            using (var device = new DeviceSession())
            {
                // The first button steps by a day, the second by an hour.
                var screens = device.Run("click btnForward1", "click btnBack2");

                Assert.Equal("Day", Text(screens[0], "btnIntrv1"));
                Assert.Equal("Hour", Text(screens[0], "btnIntrv2"));
                DateTime start = ChartDate(screens[0]);
                Assert.Equal(start.AddDays(1), ChartDate(screens[1]));
                Assert.Equal(start.AddDays(1).AddHours(-1), ChartDate(screens[2]));
                // The Moon (row 1) moves about 13° a day.
                Assert.NotEqual(ChartRow(screens[0], 1), ChartRow(screens[1], 1));
            }
        }

        [Fact]
        public void ChartTypeChosenFromTheMenuIsDrawnOnComingBack()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run("menu item_search_natal", "item lvNatalSearchDialog 0",
                    "menu item_chart_type", "item listView1 1", "menu home");

                string sunNow = ChartRow(screens[0], 0).Split(" | ")[0];
                Assert.StartsWith("== ChartSelectorActivityLight", screens[3].Split('\n')[1]);
                Assert.StartsWith("== AstroChartActivity", screens[5].Split('\n')[1]);
                // Transits: the natal Sun, then the Sun of the current moment beside it.
                string[] sun = ChartRow(screens[5], 0).Split(" | ");
                Assert.Equal("6°05'", sun[0]);
                Assert.Equal(sunNow, sun[2]);
                Assert.Equal("Arnold Schwarzenegger 07/30/1947 04:10 – " + Text(screens[0], "tvChartDate"), Text(screens[5], "tvChartDate"));
            }
        }

        /// <summary>The lines below a view's own line, up to the next view with an id.</summary>
        static string Block(string screen, string view)
        {
            var lines = screen.Split('\n').SkipWhile(l => l != view).Skip(1).TakeWhile(l => !l.StartsWith("#"));
            return string.Join("\n", lines);
        }
    }
}
