using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static AstrologicalChartsFree.Tests.ScreenText;

namespace AstrologicalChartsFree.Tests
{
    /// <summary>
    /// The technique screens on the device, from the main screen's menu: the horary toolkit, aspect
    /// figures, dispositor chains, links between houses and the bindhu table.
    /// </summary>
    public class TechniqueJobsTests
    {
        [Fact]
        public void HoraryTabsShowTheNoteDegreeTableAntisciaDignitiesAndSpeeds()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run("menu item_horary", "tab 1", "tab 2", "tab 3", "tab 4");

                Assert.Contains("tabs: *0 \"Full version only\" | 1 \"Degree tables\" | 2 \"Antiscia\" | 3 \"Dignities\" | 4 \"Speed\"", screens[1]);
                Assert.Contains("TextView \"Full version horary full version\"", screens[1]);
                // The degree numbers head and foot the 30 columns.
                var degrees = Regex.Matches(screens[2], "^  \"(\\d+)\" ", RegexOptions.Multiline).Select(m => int.Parse(m.Groups[1].Value));
                Assert.Equal(Enumerable.Range(1, 30).SelectMany(n => new[] { n, n }), degrees);
                // The Sun's antiscion and contra-antiscion mirror its degree in the sign.
                string[] antis = Rows(screens[3], "lstAntisConj");
                Assert.Equal(10, antis.Length);
                int sun = Minutes(Rows(screens[0], "lvChartObjects")[0].Split(" | ")[0]);
                Assert.InRange(Minutes(antis[0].Split(" | ")[0]), 30 * 60 - sun - 1, 30 * 60 - sun);
                // A house that the mirror point falls on stands after its degree.
                string[] mirrors = antis[0].Split(" | ").Where(p => p.Contains('°')).ToArray();
                Assert.Equal(mirrors[0], mirrors[1]);
                Assert.Equal(12, Rows(screens[4], "lstValues").Length);
                Assert.All(Rows(screens[5], "listView1"), r => Assert.Matches("^[+-]\\d+°\\d\\d'\\d\\d\" \\| \\+\\d+°\\d\\d'\\d\\d\" \\| -?\\d+\\.\\d\\d%$", r));

                var tablet = device.Run(true, "menu item_horary", "tab 2");
                Assert.Contains("tabs: 0 \"Full version\" | 1 \"Degree tables\" | *2 \"Antiscia & Speed\" | 3 \"Dignities\"", tablet[2]);
                Assert.All(Rows(tablet[2], "lstAntisConj"), r => Assert.EndsWith("%", r));
            }
        }

        [Fact]
        public void AspectFigureLineOpensTheInterpretationOfItsAspect()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run("menu item_search_natal", "item lvNatalSearchDialog 1", "menu item_figures",
                    "click tvDeg1:2 0", "menu menu_interpNext");

                Assert.StartsWith("T-square | Moon 2°30' Aquarius | Neptune 27°37' Libra | Uranus 23°40' Cancer | ",
                    Rows(screens[3], "ListView")[0]);
                // The figure's own text shows once, under the last figure of its type.
                Assert.StartsWith("T-square | Two planets in opposition, both square a third planet. ",
                    Rows(screens[3], "ListView")[2]);
                Assert.StartsWith("== InterpretationsActivity", screens[4].Split('\n')[1]);
                Assert.Contains("Opposition Moon - Uranus", screens[4]);
                Assert.Contains("Square Moon - Neptune", screens[5]);
            }
        }

        [Fact]
        public void ChainTypeFromTheActionBarRebuildsTheTabsAndIsKept()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run("menu item_chains", "tab 2", "item Spinner 1", "back", "menu item_chains");

                Assert.Contains("ChainPlanetView", screens[1]);
                Assert.Contains("TextView \"Available in the full version\"", screens[2]);
                foreach (int n in new[] { 3, 5 })
                {
                    Assert.Contains("tabs: *0 \"Planet chains\"", screens[n]);
                    Assert.Contains("rows: Chain by signs | *Chain by houses | Chain by house signs", screens[n]);
                    Assert.Contains("ChainPlanetView", screens[n]);
                }
                Assert.DoesNotContain("error:", device.Output);
            }
        }

        [Fact]
        public void HouseLinkCellShowsBothHousesAndTheRulerModeIsSavedAndRedrawn()
        {
            using (var device = new DeviceSession())
            {
                // Row 1, column 2 of the grid: house I to house II.
                var screens = device.Run("menu item_links_houses", "click link_by_house_summa:1", "back",
                    "menu action_settings", "item listViewOpts 1", "dialog positive", "click link_by_house_summa:1");

                Assert.Equal("I", Text(screens[2], "tvFromName"));
                Assert.Equal("II", Text(screens[2], "tvToName"));
                Assert.DoesNotContain("#tvSignFrom", screens[2]);
                Assert.Contains("*0: Modern rulers", screens[4]);
                Assert.NotEqual(Grid(screens[1]), Grid(screens[6]));
                // Traditional rulers bring the significators into the details.
                Assert.Contains("#tvSignFrom TextView", screens[7]);

                var again = device.Run("menu item_links_houses", "menu action_settings");
                Assert.Contains("*1: Traditional rulers", again[2]);
                Assert.Equal(Grid(screens[6]), Grid(again[1]));
            }
        }

        [Fact]
        public void BindhuTableStacksTheAspectsOfEachDegree()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run("menu item_bindhu");

                var labels = Regex.Matches(screens[1], "^  \"(\\d+)°\" (\\d+),(\\d+)", RegexOptions.Multiline)
                    .Select(m => new[] { int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value) }).ToList();
                Assert.Equal(Enumerable.Range(1, 30).SelectMany(n => new[] { n, n }), labels.Select(l => l[0]));
                // A degree column is two cells wide; between the head and foot rows stand the twelve
                // signs, each as high as its fullest degree, so some degree holds two aspects or more.
                int cell = (labels[2][1] - labels[0][1]) / 2;
                int rows = (labels[1][2] - labels[0][2]) / cell - 1;
                Assert.True(rows > 12, "sign rows: " + rows);
            }
        }

        /// <summary>The totals of the links grid, cell by cell.</summary>
        static string Grid(string screen)
        {
            return string.Join(",", Regex.Matches(screen, "#link_by_house_summa TextView \"([^\"]*)\"").Select(m => m.Groups[1].Value));
        }

        /// <summary>d°m' as minutes of arc.</summary>
        static int Minutes(string angle)
        {
            var m = Regex.Match(angle, "(\\d+)°(\\d+)'");
            return int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) * 60 + int.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture);
        }
    }
}
