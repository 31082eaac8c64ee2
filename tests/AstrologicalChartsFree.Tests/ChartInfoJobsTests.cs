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
    /// The chart's information screens on the device (InfoTabs and the screens it opens, the
    /// objects list of the main screen, the interpretations screen), for the chart of the first
    /// sample person: born 1947-07-30 02:10 UT, Sun 6°05' Leo in the 1st house, Moon 3°31'
    /// Capricorn in the 6th, Asc 19°02' Cancer, Sun conjunct Saturn (11°34' Leo).
    /// </summary>
    public class ChartInfoJobsTests
    {
        /// <summary>The commands that open the sample person's chart; the job's own screens start at [3].</summary>
        static string[] Chart(params string[] commands)
        {
            return new[] { "menu item_search_natal", "item lvNatalSearchDialog 0" }.Concat(commands).ToArray();
        }

        [Fact]
        public void PositionsOfTheChartOpenTheirInterpretations()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run(Chart("menu item_info", "item listInfoObject 1", "menu menu_interpNext"));

                // Row 1 is the Moon: 3°31' into Capricorn, which starts at 270°, is 273°31' of the
                // zodiac, in house VI.
                Assert.Contains("1: 3°31' | 273°31'12\" | VI", screens[3]);
                Assert.StartsWith("== InterpretationsActivity", Title(screens[4]));
                Assert.Contains("Moon in Capricorn | Feelings are kept under control", screens[4]);
                Assert.Contains("Moon in 6 house | Moods show in daily work", screens[4]);
                // Capricorn is opposite Cancer, the Moon's own sign.
                Assert.Contains("Moon in detriment | ", screens[4]);
                // Next moves on from the Moon to Mercury, the following object.
                Assert.Contains("Mercury in Cancer | ", screens[5]);

                // The tablet's objects tab holds the planets beside the houses; in a synastry
                // (chart type 2, the second sample person) both people's planets side by side.
                screens = device.Run(true, Chart("menu item_info", "item t0ListViewObjInfo 1", "back", "back",
                    "menu item_chart_type", "item listView1 2", "menu home", "menu item_info", "item listViewObjInfoDir 0"));
                Assert.Contains("Moon in Capricorn | Feelings are kept under control", screens[4]);
                // In the synastry, the first list is person 1's planets, with the Sun at 6°05';
                // the second, opened at [11], is the partner's.
                Assert.Contains("#listViewObjInfoPl ListView\n  0: 6°05' | ", screens[10]);
                Assert.Contains("Synastry: Sun in 3 house partner | ", screens[11]);
                Assert.Contains("Sun in Virgo | ", screens[11]);

                // The partner (person 2 after a swap) reads the natal texts of their own Sun.
                screens = device.Run(Chart("menu item_chart_type", "item listView1 2", "menu home", "menu item_natals",
                    "menu item_natals_swap", "menu item_info", "tab 1", "item listInfoObject 0"));
                // After the swap the Sun in Leo row gets a natal text, not a synastry one.
                Assert.Contains("Sun in Leo | Warm, proud and generous.", screens[10]);
            }
        }

        [Fact]
        public void DignityRowExplainsItsScoreAndCuspRowsExplainNothing()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run(Chart("menu item_info", "tab 1", "item lstValues 0", "dialog positive",
                    "item lstValues 10", "back", "menu item_horary", "tab 3", "item lstValues 0"));

                // The Sun in Leo, its own sign, scores +5 for domicile.
                Assert.Contains("0: 6°05' | +5 | ", screens[4]);
                Assert.Contains("-- AlertDialog \"Sun\"", screens[5]);
                // The free build names the rest of the scoring as the full version's.
                Assert.Contains("\"Essential dignity:\\n+5 for domicile\\n\\nAvailable in:\\nFull version\"", screens[5]);
                // Row 10 is the Asc cusp; choosing it opens no dialog.
                Assert.Contains("10: Asc19°02'", screens[7]);
                Assert.DoesNotContain("-- AlertDialog", screens[7]);
                Assert.StartsWith("== HorraryInfoActivity", Title(screens[9]));
                // The horary screen scores the Sun the same way.
                Assert.Contains("+5 for domicile", screens[11]);
            }
        }

        [Fact]
        public void AspectsSortByOrbAndGetExactDatesThenOrbPeriodsForTheFirstThree()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run(Chart("menu item_info", "tab 2", "click chbAsp", "click chbAsp",
                    "click btnCalcAsp", "click btnCalcAsp", "item listAspectInfo 0"));

                // Column 1 reads like "> 5°29'"; Substring(2) drops the mark and its space.
                var orbs = Rows(screens[5], "listAspectInfo").Select(r => Angle(r.Split(" | ")[1].Substring(2))).ToList();
                Assert.Equal(10, orbs.Count);
                // After the first check the ten rows sort by orb, smallest first.
                Assert.Equal(orbs.OrderBy(o => o), orbs);
                // The second check brings back the order seen before either.
                Assert.Equal(Rows(screens[4], "listAspectInfo"), Rows(screens[6], "listAspectInfo"));

                // Sun 6°05' Leo conjunct Saturn 11°34' Leo: the Sun reaches Saturn on 5 August.
                var dated = Rows(screens[7], "listAspectInfo");
                // 11°34' − 6°05' = 5°29'; at about 1° a day the Sun closes that from 30 July in
                // five and a half days, on 5 August.
                Assert.StartsWith("5°29' | ", dated[0]);
                // Dates show in the current culture's format, so they are parsed with it.
                Assert.Equal(new DateTime(1947, 8, 5), DateTime.Parse(dated[0].Split(" | ")[1], CultureInfo.CurrentCulture).Date);
                Assert.Equal("Calculate orb periods", Text(screens[7], "btnCalcAsp"));

                var periods = Rows(screens[8], "listAspectInfo");
                // Only the first three rows get "start - end = length" periods; the rest keep the
                // word "period".
                Assert.All(periods.Take(3), r => Assert.Matches(" - .* = \\d", r));
                Assert.All(periods.Skip(3), r => Assert.EndsWith(" | period", r));
                Assert.DoesNotContain("#btnCalcAsp", screens[8]);

                Assert.Contains("Conjunction Sun - Saturn | A serious, disciplined will", screens[9]);
            }
        }

        [Fact]
        public void TransitAspectDatesLieWhereTheirMarkSaysAndFollowTheTransitingBody()
        {
            using (var device = new DeviceSession())
            {
                // The app's "now" lies between before and after.
                DateTime before = DateTime.Now;
                var screens = device.Run(Chart(new[] { "menu item_chart_type", "item listView1 1", "menu home",
                    "menu item_info", "tab 3", "click btnCalcAsp", "item listAspectInfo 0" }
                    .Concat(Enumerable.Repeat("menu menu_interpNext", 30)).ToArray()));
                DateTime after = DateTime.Now;

                var marks = Rows(screens[7], "listAspectInfo");
                var dates = Rows(screens[8], "listAspectInfo");
                Assert.NotEmpty(marks);
                // screens[9] shows row 0 opened, and each of the 30 Nexts the row after it, so row
                // i is at [9 + i].
                for (int i = 0; i < marks.Length; i++)
                {
                    string mark = marks[i].Split(" | ")[1];
                    double orb = Angle(mark);
                    DateTime exact = DateTime.Parse(dates[i].Split(" | ")[1], CultureInfo.CurrentCulture);
                    // "<" a past aspect, ">" a coming one.
                    if (mark.StartsWith("<"))
                        Assert.True(exact <= after, marks[i] + " dated " + dates[i]);
                    else
                        Assert.True(exact >= before.AddMinutes(-1), marks[i] + " dated " + dates[i]);
                    // The transiting Sun moves about 1° a day, the Moon at least 11°.
                    string title = Regex.Match(screens[9 + i], "\n  1: ([^|]*) \\| ").Groups[1].Value;
                    // With an orb of 4.5°, the Sun's date must lie within 4.5 / 0.9 + 0.1 = 5.1
                    // days; 0.9° a day is below its slowest pace.
                    double days = Math.Abs((exact - before).TotalDays);
                    if (title.Contains("Transit Sun -"))
                        Assert.True(days <= orb / 0.9 + 0.1, title + " dated " + dates[i]);
                    if (title.Contains("Transit Moon -"))
                        Assert.True(days <= orb / 11 + 0.1, title + " dated " + dates[i]);
                }
            }
        }

        [Fact]
        public void AspectTableDrawsDistancesAndOrbs()
        {
            using (var device = new DeviceSession())
            {
                var drawn = Drawn(device.Run(Chart("menu item_info", "tab 3"))[4], "TableAspectsView");
                // Sun to Moon is no aspect: 147° apart; Sun to Saturn is a conjunction of 5°,
                // applying (">").
                Assert.Contains("147", drawn);
                // The applying mark is drawn right after the orb's text.
                Assert.Equal(">", drawn[drawn.IndexOf("5") + 1]);

                drawn = Drawn(device.Run(true, Chart("menu item_info", "tab 3"))[4], "TableAspectsTabletView");
                // Contains on the list needs a whole drawn text: the phone draws 147 alone, the
                // tablet 147°25'.
                Assert.Contains("147°25'", drawn);
                Assert.Contains("I", drawn);
            }
        }

        [Fact]
        public void HouseCuspsLordsAndAnglesOpenTheirInterpretations()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run(Chart("menu item_info", "tab 4", "item listView1 1", "back",
                    "click textAscMc 0", "back", "click textVxAs 13"));

                var rows = Rows(screens[4], "listView1");
                // Row 0 holds the Asc and Mc, rows 1 to 12 the cusps starting at the Asc's 19°02',
                // and row 13 the Vertex.
                Assert.EndsWith(" | Asc 19°02'♋ Mc 24°16'♓", rows[0]);
                Assert.StartsWith("I | 19°02' | ", rows[1]);
                Assert.StartsWith("Vx 5°28'♐V", rows[13]);
                Assert.Contains("1 house in Cancer | The self is shaped by home and family", screens[5]);
                // Cancer's ruler is the Moon, which is in the 6th house.
                Assert.Contains("Ruler of 1 house in 6 house | The self is found through work", screens[5]);
                Assert.Contains("Asc in Cancer | A gentle, protective manner", screens[7]);
                Assert.Contains("Mc in Pisces | A calling that serves", screens[7]);
                Assert.Contains("Vertex in Sagittarius | Fateful meetings come through travel", screens[9]);
                Assert.Contains("Vertex in 5 house | Fated encounters come through love affairs", screens[9]);

                // The tablet shows a synastry's two house lists side by side.
                screens = device.Run(true, Chart("menu item_chart_type", "item listView1 2", "menu home",
                    "menu item_info", "tab 4", "item listView2 1", "back", "click textAscMc 0 listView2"));
                // listView2 is the partner's house list, with their 1st house and Asc in Virgo.
                Assert.Contains("1 house in Virgo | ", screens[8]);
                Assert.Contains("Asc in Virgo | ", screens[10]);
                Assert.Contains("Synastry: Asc in 3 house partner | ", screens[10]);
            }
        }

        [Fact]
        public void InterpretationsBrowseCopySearchTheWebAndLinkTheStore()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run(Chart("menu item_info", "item listInfoObject 0", "menu menu_interpBack",
                    "menu menu_interpNext", "menu menu_copy", "item ListView 2", "menu menu_copy",
                    "click tvInterpLineTitle 2", "click tvInterpLineDescription 0"));

                // Back from the first object wraps to the last (Pluto 12°45' Leo), Next comes back.
                Assert.Contains("Pluto in Leo | ", screens[5]);
                Assert.Contains("Sun in Leo | Warm, proud and generous.", screens[6]);
                // Copy with no row chosen only warns.
                Assert.Contains("toast: Select an interpretation first", screens[7]);
                // The copied text is the title and the description joined by ". ".
                Assert.Contains("clipboard: Sun in Leo. Warm, proud and generous.", screens[9]);
                // The query is the row's title, with spaces as %20.
                Assert.Contains("intent: VIEW https://www.google.com/search?q=Sun%20in%20Leo", screens[10]);
                // A description as short as the sign's summary is a link to the store.
                Assert.Contains("0: The Sun: will, vitality and the centre of the personality | Leo - sign of fire fixed", screens[6]);
                Assert.Contains("intent: VIEW https://play.google.com/store/", screens[11]);
            }
        }

        [Fact]
        public void ReportHoldsAllLibraryOrOwnTexts()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run(Chart("menu item_info", "item listInfoObject 1", "longclick tvInterpLineTitle 3",
                    "text etMyInterpText A quiet strength", "click buttonSave", "back",
                    "menu action_send_screenshot", "item listView1 0", "back", "item listView1 2", "back",
                    "click rb_app", "item listView1 0", "back", "click rb_my", "item listView1 0"));

                // Row 0 of the send menu gives the report of all objects; row 2, at [12], gives
                // the house texts.
                string all = Report(screens[10]);
                Assert.Contains("Sun in Leo \\n        Warm, proud and generous.", all);
                Assert.Contains("Moon in Capricorn \\n        Feelings are kept under control", all);
                // An own text takes the place of the library's for its row.
                Assert.Contains("Moon in 6 house \\n        A quiet strength", all);
                Assert.Contains("1 house in Cancer \\n        The self is shaped by home and family", Report(screens[12]));
                // With rb_app chosen, the report holds library texts only.
                string library = Report(screens[15]);
                Assert.Contains("Moon in 6 house \\n        Moods show in daily work", library);
                Assert.DoesNotContain("A quiet strength", library);
                // With rb_my chosen, it holds own texts only, here the one saved.
                Assert.Equal("        Moon in 6 house \\n        A quiet strength \\n", Report(screens[18]));
            }
        }

        [Fact]
        public void ObjectPopupListsItsAspectsAndLeadsToTheirTexts()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run(Chart("item lvChartObjects 0", "dialog positive", "menu menu_interpNext",
                    "back", "item lvChartObjects 10"));

                Assert.Contains("-- AlertDialog \"Sun\"", screens[3]);
                Assert.Contains("     0: 5°29' | > 5°29'", screens[3]);
                Assert.Contains("Sun in Leo | Warm, proud and generous.", screens[4]);
                // The aspect's title names each body's sign, house and the houses it rules.
                Assert.Contains("Sun ♌ I Rul.2,3 - Saturn ♌ II Rul.7,8,9", screens[5]);
                Assert.Contains("Conjunction Sun - Saturn | A serious, disciplined will", screens[5]);
                // The houses take no aspects by default: the first house's popup offers no texts.
                Assert.Contains("-- AlertDialog \"I house & Asc\"", screens[7]);
                Assert.Contains("buttons: negative \"Cancel\"", screens[7]);
            }
        }

        static string Title(string screen)
        {
            // The title is the first line starting with "== ".
            return screen.Split('\n').First(l => l.StartsWith("== "));
        }

        /// <summary>The texts a drawing view of the app drew, in order.</summary>
        static List<string> Drawn(string screen, string view)
        {
            // After the view's name line, each drawn text is a line of two spaces and a quoted
            // text; the three leading characters and the last quote are cut.
            return screen.Split('\n').SkipWhile(l => l != view).Skip(1).TakeWhile(l => l.StartsWith("  \""))
                .Select(l => l.Substring(3, l.LastIndexOf('"') - 3)).ToList();
        }

        /// <summary>The text of the report screen.</summary>
        static string Report(string screen)
        {
            Assert.StartsWith("== TextActivity", Title(screen));
            // (.*) stops at a line end, so the report's line breaks must come through as the two
            // characters \n, as the asserts expect.
            return Regex.Match(screen, "\nTextView \"(.*)\"\n").Groups[1].Value;
        }

        /// <summary>Degrees of a "D°MM'" text.</summary>
        static double Angle(string text)
        {
            var m = Regex.Match(text, "(\\d+)°(\\d+)'");
            // "5°29'" gives 5 + 29 / 60 ≈ 5.483.
            return int.Parse(m.Groups[1].Value) + int.Parse(m.Groups[2].Value) / 60.0;
        }
    }
}
