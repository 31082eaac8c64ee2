using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace AstrologicalChartsFree.Tests
{
    /// <summary>
    /// The settings and about screens of the main screen's menu, on the device: what is chosen
    /// there changes the chart and is still there after the app starts again.
    /// </summary>
    public class SettingsJobsTests
    {
        [Fact]
        public void CalculationSettingsHoldAfterTheLanguageChangeEndsTheAppAndTheChartFollowsThem()
        {
            using (var device = new DeviceSession())
            {
                var first = device.Run("menu item_settings", "click rbHelio", "item spZod 1", "item spLangs 1", "back");
                Assert.Contains("the app ended its process", first[5]);
                Assert.Contains("== (no activity)", first[5]);

                var second = device.Run("menu item_settings", "back", "item lvChartObjects 1", "dialog positive");
                Assert.Contains("#spZod Spinner [1]", second[1]);
                Assert.Contains("#rbHelio RadioButton \"Heliocentric\" [x]", second[1]);
                Assert.Contains("#spLangs Spinner [1]", second[1]);
                // In Russian the interpretations of Mercury (row 1 heliocentric) are the Russian texts.
                Assert.Contains("0: Меркурий: ", second[4]);
                // Row 0 was the geocentric tropical Sun; heliocentric it is the Earth, 180° away,
                // and sidereal (Lahiri) it stands about 24°14' earlier: the same in-sign degree
                // less the ayanamsa.
                double shift = ((Degrees(Row(first[0], 0)) - Degrees(Row(second[0], 0))) % 30 + 30) % 30;
                Assert.InRange(shift, 24.1, 24.4);
            }
        }

        [Fact]
        public void PlanetTurnedOffLeavesTheChartAndStaysOff()
        {
            using (var device = new DeviceSession())
            {
                var first = device.Run("menu item_search_natal", "item lvNatalSearchDialog 0",
                    "menu item_planet_settings", "click cbDontUseDraw 3", "back");

                // Mercury (18°02') is the third object of the chart until it is turned off.
                Assert.Equal("18°02' | XII", Row(first[2], 2));
                Assert.Contains("3: Mercury | Draw [ ] | Use [ ] | No aspects [ ] | Off [x]", first[4]);
                Assert.Equal("26°21' | I", Row(first[5], 2));
                Assert.DoesNotContain("18°02'", Block(first[5], "#lvChartObjects ListView"));

                var second = device.Run("menu item_planet_settings");
                Assert.Contains("3: Mercury | Draw [ ] | Use [ ] | No aspects [ ] | Off [x]", second[1]);
            }
        }

        [Fact]
        public void PlanetSettingsKeepTheFullVersionLimits()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run("menu item_planet_settings", "menu menu_token", "tab 2", "click myButton1 0");

                // Only the first eleven planets can be set; the rest are listed by name.
                Assert.Contains("  10: Pluto | Draw [x]", screens[1]);
                Assert.Contains("  11: Eris\n", screens[1]);
                Assert.Contains("toast: Available in the full version", screens[2]);
                Assert.Contains("toast: (full version)", screens[4]);
            }
        }

        [Fact]
        public void AspectTurnedOffLeavesThePlanetsAspectListAndStaysOff()
        {
            using (var device = new DeviceSession())
            {
                var first = device.Run("menu item_search_natal", "item lvNatalSearchDialog 0",
                    "item lvChartObjects 0", "dialog negative",
                    "menu item_aspect_settings", "click rb_mins 1", "back", "item lvChartObjects 0");

                // The natal Sun has two conjunctions and a sextile; without conjunctions only the
                // sextile (62°21', orb 2°21') is left.
                Assert.Equal(3, Block(first[3], "   ListView").Split('\n').Length);
                Assert.Equal("     0: 62°21' | > 2°21'", Block(first[8], "   ListView"));

                var second = device.Run("menu item_aspect_settings");
                Assert.Contains("1: Conjunction - 0 | Off [x] | On [ ]", second[1]);
            }
        }

        [Fact]
        public void OrbsAreReadOnlyAndADualChartSwitchesBetweenItsOrbRules()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run("menu item_aspect_settings", "click btn_p5 1", "back",
                    "menu item_chart_type", "item listView1 1", "menu home",
                    "menu item_aspect_settings", "click btnOrb1to1");

                Assert.Contains("toast: Orb editing is in the full version", screens[2]);
                Assert.StartsWith("Conjunction - 0 | Off [ ] | On [x] | Dashed [ ] | Faint [ ] | 8 |", Row(screens[2], 1));
                // Transits: orbs at half (2:1) at first, the general orbs after "1:1".
                Assert.Contains("#btnOrb2to1 Button \"Orbs 2:1 (transits)\"", screens[7]);
                Assert.Contains("| Faint [ ] | 4 |", Row(screens[7], 1));
                Assert.Contains("| Faint [ ] | 8 |", Row(screens[8], 1));
            }
        }

        [Fact]
        public void DarkModeAndColoursHoldAfterRestartAndPickTheDarkScreens()
        {
            using (var device = new DeviceSession())
            {
                var first = device.Run("menu item_colors", "click rbDark 0", "click rbMono 1", "click rbAqua 2", "back",
                    "menu item_chart_type");
                Assert.StartsWith("== ChartSelectorActivityDark", first[6].Split('\n')[1]);

                var second = device.Run("menu item_colors", "back", "menu item_natals");
                Assert.EndsWith("| Light [ ] | Dark [x]", Row(second[1], 0));
                Assert.Equal("Rainbow [ ] | Simple [ ] | Mono [x]", Row(second[1], 1));
                // Fire's swatches: yellow, orange, deep pink, red, aqua, green.
                Assert.Equal("Fire |  [ ] |  [ ] |  [ ] |  [ ] |  [x] |  [ ]", Row(second[1], 2));
                Assert.StartsWith("== NatalTabsDark", second[3].Split('\n')[1]);
            }
        }

        [Fact]
        public void PlanetPutInAnOrbGroupGetsItsGroupsOrbsAndKeepsIt()
        {
            using (var device = new DeviceSession())
            {
                var first = device.Run("menu item_aspect_settings", "back",
                    "menu item_orb_groups", "item spinner 2 3", "back", "menu item_aspect_settings");

                // Each orb shown has its four buttons; Sun and Moon are in group 1 at first, and
                // Mercury in group 2 brings that group's orbs into each aspect row.
                Assert.Equal(2, Regex.Matches(Row(first[1], 1), "-15").Count);
                Assert.Equal(3, Regex.Matches(Row(first[6], 1), "-15").Count);

                var second = device.Run("menu item_orb_groups");
                Assert.Equal("[2]", Row(second[1], 3));
            }
        }

        [Fact]
        public void RulerChangedAndRulerModeSavedOnBackChangeTheDignityScores()
        {
            using (var device = new DeviceSession())
            {
                var first = device.Run("menu item_search_natal", "item lvNatalSearchDialog 0",
                    "menu item_info", "tab 1", "menu home",
                    "menu item_lords", "item spin1 4 4", "item Spinner 1", "back",
                    "menu item_info", "tab 1");

                // The natal Sun in Leo, its own sign, until Leo is given to Mars (position 4).
                Assert.Equal("6°05' | +5 | F", Row(first[4], 0));
                Assert.Equal("[4] | [0]", Row(first[7], 4));
                Assert.NotEqual("6°05' | +5 | F", Row(first[11], 0));

                var second = device.Run("menu item_lords");
                Assert.Equal("[4] | [0]", Row(second[1], 4));
                Assert.Contains("Spinner [1]\n  rows: Modern rulers | *Classical rulers", second[1]);

                // Night birth under day and night rulers: Capricorn has no second ruler, so the
                // Moon there is in its detriment by the first.
                var third = device.Run("menu item_search_natal", "item lvNatalSearchDialog 0", "menu item_info");
                Assert.EndsWith("| VI | 12  | Detriment", Row(third[3], 1));
            }
        }

        [Fact]
        public void ApheticScoresAreShownButEditsAreRefusedInTheFreeBuild()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run("menu item_aphetic", "item score_spinner 3 0",
                    "tab 1", "item score_aspect_spinner 2 0", "item ListView 1", "dialog positive",
                    "tab 2", "item score_spinner 0 1");

                const string refused = "toast: Scores are not used in the free version";
                Assert.Equal("Planet descending | [4]", Row(screens[1], 0));
                Assert.Contains(refused, screens[2]);
                Assert.Equal("Planet descending | [4]", Row(screens[2], 0));
                Assert.Contains(refused, screens[4]);
                Assert.Equal("Score in house | [0]", Row(screens[4], 0));
                Assert.Contains("#sc0 NumberPicker \"+5\"", screens[5]);
                // Saving the house only says so: the house keeps its score.
                Assert.Contains("toast: House scores saved", screens[6]);
                Assert.Equal("I | +5", Row(screens[6], 1));
                Assert.Contains(refused, screens[8]);
            }
        }

        [Fact]
        public void AboutPageOpensTheStorePageAndAnEmailToSupport()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run("menu item_about", "click btnGoogle", "click tvEmail", "menu home");

                Assert.Contains("intent: VIEW https://play.google.com/store/apps/details?id=", screens[2]);
                Assert.Contains("intent: SEND type=message/rfc822 EMAIL=support@", screens[3]);
                Assert.StartsWith("== AstroChartActivity", screens[4].Split('\n')[1]);
            }
        }

        /// <summary>The rows printed below a list's own line.</summary>
        static string Block(string screen, string view)
        {
            var lines = screen.Split('\n').SkipWhile(l => l != view).Skip(1).TakeWhile(l => Regex.IsMatch(l, "^ +\\*?\\d+: "));
            return string.Join("\n", lines);
        }

        /// <summary>Row n of the first list on the screen.</summary>
        static string Row(string screen, int n)
        {
            return Regex.Match(screen, "\n *\\*?" + n + ": (.*)").Groups[1].Value;
        }

        /// <summary>The in-sign degree of a row "D°M' | ...".</summary>
        static double Degrees(string row)
        {
            var m = Regex.Match(row, "^(\\d+)°(\\d+)'");
            return int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) + int.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) / 60.0;
        }
    }
}
