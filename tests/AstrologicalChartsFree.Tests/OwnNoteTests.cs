using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace AstrologicalChartsFree.Tests
{
    /// <summary>
    /// The user's own notes to interpretations on the device (MyInterpretationSaveActivity), written
    /// from a shown interpretation or from the catalogue of "My interpretations", over the chart of
    /// the first sample person (Sun in Leo, Moon in Capricorn).
    /// </summary>
    public class OwnNoteTests
    {
        static readonly string[] MoonTexts = { "menu item_search_natal", "item lvNatalSearchDialog 0", "menu item_info", "item listInfoObject 1" };

        [Fact]
        public void NoteToAShownTextComesFirstAndIsKeptAfterARestart()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run(MoonTexts.Concat(new[] { "longclick tvInterpLineTitle 2",
                    "text etMyInterpText Steady under pressure", "click buttonSave", "back", "item listInfoObject 1" }).ToArray());

                Assert.Contains("#tvMyInterpTitle TextView \"Moon in Capricorn\"", screens[5]);
                Assert.Contains("2: Moon in Capricorn | Steady under pressure", screens[7]);
                Assert.Contains("2: Moon in Capricorn | Steady under pressure", screens[9]);
                Assert.Contains("3: Moon in Capricorn | Feelings are kept under control", screens[9]);

                screens = device.Run(MoonTexts);
                Assert.Contains("2: Moon in Capricorn | Steady under pressure", screens[4]);
            }
        }

        [Fact]
        public void ANoteIsWrittenOnceUnderItsKeyThenChangedThenDeleted()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run(MoonTexts.Concat(new[] { "longclick tvInterpLineTitle 2", "click buttonDelete",
                    "text etMyInterpText Sudden", "click buttonSave", "back", "item listInfoObject 1",
                    "longclick tvInterpLineTitle 2", "text etMyInterpText Sharp", "click buttonSave", "back", "item listInfoObject 1",
                    "longclick tvInterpLineTitle 2", "click buttonDelete", "back", "item listInfoObject 1" }).ToArray());

                // Nothing to delete before the note is written.
                Assert.Contains("error: buttonDelete is disabled", screens[6]);
                Assert.Contains("#etMyInterpText EditText \"Sudden\"", screens[11]);
                Assert.Equal(new[] { "Sharp", "Feelings" }, Texts(screens[15], "Moon in Capricorn"));
                Assert.StartsWith("== InterpretationsActivity", screens[17].Split('\n')[1]);
                Assert.Equal(new[] { "Feelings" }, Texts(screens[19], "Moon in Capricorn"));
            }
        }

        [Fact]
        public void CatalogueNotesOfASignAndOfAStarAreKeptUnderTheirKeys()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run("menu item_my_interp", "item ListView 0", "item ListView 0", "item ListView 1",
                    "item ListView 4", "text etMyInterpText Proud and sunny", "click buttonSave",
                    "menu home", "menu home", "menu home", "item ListView 4", "item ListView 0", "item ListView 1",
                    "text etMyInterpText Sudden fame", "click buttonSave", "item ListView 1",
                    "menu home", "menu home", "menu home", "menu home",
                    "menu item_search_natal", "item lvNatalSearchDialog 0", "menu item_info", "item listInfoObject 0",
                    "back", "back", "menu item_my_interp", "item ListView 0", "item ListView 2", "item ListView 1", "item ListView 4");

                Assert.Contains("#tvMyInterpTitle TextView \"Sun in Leo\"", screens[5]);
                Assert.StartsWith("== ZodiacForObjectActivity", screens[7].Split('\n')[1]);
                Assert.Contains("#tvMyInterpTitle TextView \"Algol - Sun\"", screens[13]);
                Assert.Contains("#etMyInterpText EditText \"Sudden fame\"", screens[16]);
                // The natal note of the Sun in Leo shows first among the chart's Sun in Leo texts.
                Assert.Equal(new[] { "Proud", "Warm," }, Texts(screens[24], "Sun in Leo"));
                // Each kind of chart in the list names the notes it writes.
                Assert.Contains("  2: Returns\n", screens[28]);
                Assert.Contains("#tvMyInterpTitle TextView \"Returns: Sun in Leo\"", screens[31]);
            }
        }

        /// <summary>The first words of the interpretation rows with that title, in order.</summary>
        static string[] Texts(string screen, string title)
        {
            return Regex.Matches(screen, "\n  \\d+: " + title + " \\| ([^ \n]*)").Select(m => m.Groups[1].Value).ToArray();
        }
    }
}
