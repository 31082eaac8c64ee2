using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace AstrologicalChartsFree.Tests
{
    /// <summary>
    /// Jobs 4 to 9 on the device: the people of the chart, their birth charts, relocation,
    /// catalogs, custom cities, and the backup of the charts database.
    /// </summary>
    public class BirthChartJobsTests
    {
        [Fact]
        public void PeoplePickedInTheirTabsAreSwappedOntoTheChartAndKept()
        {
            using (var device = new DeviceSession())
            {
                // Person 2: George Clooney (row 2); person 1: Bruce Willis, found by the start of a
                // word of the name (a match inside a word finds nothing, and the list stays whole).
                var screens = device.Run("menu item_natals", "tab 1", "item listGetChart 2", "tab 0",
                    "menu item_natal_search", "text textView5 ill", "text textView5 wil", "item listGetChart 0",
                    "menu item_natals_swap", "menu item_natals", "item listGetChart 2", "menu item_natal_edit", "menu saveChart");

                // screens[k] is the screen after the k-th command, and [0] the one before any; a
                // screen's second line is its title.
                Assert.StartsWith("== NatalTabsLight \"Choose people\"", screens[1].Split('\n')[1]);
                // The search box shows only once its menu item is picked.
                Assert.DoesNotContain("#textView5", screens[1]);
                // "ill" sits inside "Willis", not at a word's start, so all four rows, 0 to 3,
                // stay.
                Assert.Contains("\n  3: ", screens[6]);
                Assert.Matches("#listGetChart ListView\n  0: .* \\| Bruce Willis\n", screens[7]);
                Assert.DoesNotContain("\n  1: ", screens[7]);
                Assert.Contains("#btnCatalog", screens[8]);
                // George Clooney's Sun (1961-05-06 02:58 at GMT-5) is at 15°32' Taurus.
                Assert.Equal("15°32'", Sun(screens[9]));
                // Editing after person 2's tab was seen in the earlier visit.
                Assert.StartsWith("== NatalTabsLight", screens[13].Split('\n')[1]);

                // Going back to the lists and then home keeps George Clooney as chosen.
                Assert.Equal("15°32'", Sun(device.Run("menu item_natals", "menu home")[2]));
            }
            using (var device = new DeviceSession())
            {
                // On a fresh install the lists select the people the chart is cast for, so a swap
                // makes the last person person 1.
                Assert.Contains("Keanu Reeves 09/02/1964", device.Run("menu item_natals", "menu item_natals_swap")[2]);
            }
        }

        [Fact]
        public void ABirthChartIsEnteredEditedAndDeletedOnThePhone()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run("menu item_natals", "menu item_natal_add", "menu saveChart",
                    "text textViewName Ada Test", "click imageButtonSelectDate", "date 1990 5 17",
                    "click imageButtonSelectTime", "time 8 30", "item spinnerCountry 5", "click spinnerCity",
                    "item lscity1 3", "menu saveChart", "menu item_natal_edit", "text textViewName Ada Lovelace",
                    "menu saveChart", "menu home");

                // A new chart's place starts at Greenwich.
                Assert.Contains("rows: *Greenwich 51°28'N 0°00'E", screens[2]);
                Assert.StartsWith("== EditNatalActivity", screens[3].Split('\n')[1]);
                // Saving without a name keeps the form open.
                Assert.Contains("toast: Name is not set", screens[3]);
                Assert.Contains("*Munich ", screens[11]);
                Assert.StartsWith("== NatalTabsLight", screens[12].Split('\n')[1]);
                Assert.Contains(" | Ada Test\n", screens[12]);
                Assert.Contains("#textViewName EditText \"Ada Test\"", screens[13]);
                Assert.Contains(" | Ada Lovelace\n", screens[15]);
                Assert.DoesNotContain("Ada Test", screens[15]);
                // 1990-05-17 08:30 in Munich (GMT+2): the Sun at 26°06' Taurus.
                Assert.Equal("26°06'", Sun(screens[16]));

                screens = device.Run("menu item_natals", "item listGetChart 0", "menu item_natal_delete", "dialog positive");
                Assert.Contains(" | Ada Lovelace\n", screens[1]);
                Assert.Contains("-- AlertDialog \"Confirm delete\"", screens[3]);
                Assert.DoesNotContain("Ada Lovelace", screens[4]);
                Assert.Contains(" | Arnold Schwarzenegger\n", screens[4]);

                // In a new, empty catalog no chart is chosen, and Delete deletes nothing.
                screens = device.Run("menu item_natals", "click btnCatalog", "click btnAdd", "text txtNameCatalog Friends",
                    "click btnSave", "dialog positive", "menu item_natal_delete", "dialog positive");
                // Output holds everything the session printed, so a Delete with nothing chosen
                // must print no error anywhere.
                Assert.DoesNotContain("error:", device.Output);
                Assert.Contains("#btnCatalog Button \"Friends\"\n#listGetChart ListView\n", screens[8]);
            }
        }

        [Fact]
        public void TheTabletFormRefusesAChartWithoutANameAndDeletingTheLastChart()
        {
            using (var device = new DeviceSession())
            {
                // "text textViewName" with no words empties the name, so Add is refused and all
                // four rows remain.
                var commands = new List<string> { "menu item_natals", "text textViewName", "menu addChart" };
                for (int i = 0; i < 3; i++)
                    commands.AddRange(new[] { "item natalsList 0", "menu deleteChart", "dialog positive" });
                commands.Add("menu deleteChart");
                // true runs the tablet layout. 3 + 3 × 3 + 1 = 13 commands, so screens[13] follows
                // the fourth Delete, with one chart left.
                var screens = device.Run(true, commands.ToArray());

                Assert.Contains("toast: Name is not set", screens[3]);
                Assert.Contains("\n  3: ", screens[3]);
                Assert.Contains("toast: The last chart cannot be deleted", screens[13]);
                Assert.DoesNotContain("-- AlertDialog", screens[13]);
                Assert.Matches("#natalsList ListView\n  0: .* \\| Keanu Reeves\n#", screens[13]);
            }
        }

        [Fact]
        public void RelocationMovesTheBirthTimeToTheOffsetOfTheNewPlace()
        {
            using (var device = new DeviceSession())
            {
                // Bruce Willis, born 18:32 at GMT+1; the USA's first city, Chicago, is at GMT-6.
                var screens = device.Run(true, "menu item_natals", "item natalsList 1", "item spinnerCountry 17",
                    "menu reloadChart", "menu reloadChart", "menu home", "dialog positive");

                // 18:32 at GMT+1 is 17:32 UT, which is 11:32 at GMT-6.
                Assert.Contains("#textViewCurrentTime EditText \"18:32:00\"", screens[2]);
                Assert.Contains("*Chicago ", screens[3]);
                Assert.Contains("#textViewCurrentTime EditText \"11:32:00\"", screens[4]);
                // A second relocation to the same place changes nothing.
                Assert.Contains("toast: Place not changed", screens[5]);
                // Home with unsaved changes asks first; the positive button saves, so the list
                // then shows 11:32.
                Assert.Contains("\"Save changes?\"", screens[6]);
                Assert.StartsWith("== AstroChartActivity", screens[7].Split('\n')[1]);

                Assert.Contains("11:32 | Bruce Willis", device.Run(true, "menu item_natals")[1]);
            }
        }

        [Fact]
        public void ACutChartIsPastedIntoANewCatalogAndTheCatalogsListOnlyTheirCharts()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run("menu item_natals", "item listGetChart 1", "menu item_natal_cut",
                    "click btnCatalog", "click btnAdd", "text txtNameCatalog Friends", "click btnSave", "click btnAdd",
                    "dialog positive", "menu item_natal_paste", "click btnCatalog", "item catalog_list 1",
                    "click btnEdit", "text txtNameCatalog Family", "click btnSave", "dialog positive");

                Assert.Contains("*2: Friends", screens[7]);
                // A second new catalog is refused in the free build.
                Assert.Contains("toast: Catalog limit reached (free version)", screens[8]);
                Assert.Contains("#btnCatalog Button \"Friends\"", screens[9]);
                // The new catalog opens chosen and empty; the paste then brings in the cut chart
                // alone.
                Assert.DoesNotContain("\n  0: ", screens[9]);
                Assert.Matches("#listGetChart ListView\n  0: .* \\| Bruce Willis\n", screens[10]);
                Assert.DoesNotContain("\n  1: ", screens[10]);
                Assert.Contains("*1: Family", screens[15]);
                Assert.Contains("#btnCatalog Button \"Family\"", screens[16]);
                Assert.Contains(" | Arnold Schwarzenegger\n", screens[16]);
                Assert.DoesNotContain("Bruce Willis", screens[16]);

                // "All" chosen, the dialog opens on its row, and OK keeps it.
                screens = device.Run("menu item_natals", "click btnCatalog", "item catalog_list 0", "dialog positive",
                    "click btnCatalog", "dialog positive");
                Assert.Contains("*0: Uncategorised", screens[5]);
                Assert.Contains("#btnCatalog Button \"All\"", screens[6]);
            }
        }

        [Fact]
        public void ANewCityIsAddedFromTheCityListAndComesBackToTheForm()
        {
            using (var device = new DeviceSession())
            {
                var screens = device.Run("menu item_natals", "menu item_natal_add", "item spinnerCountry 11",
                    "click spinnerCity", "dialog positive", "click buttonSave", "text tvName Atlantis",
                    "item spLatDeg 30", "item spLngDeg 20", "click rbWest", "click buttonSave", "click spinnerCity");

                // The chosen country's city list is empty, so the dialog shows only its Add
                // button.
                Assert.Contains("#lscity1 ListView\n   buttons: positive \"Add\"", screens[4]);
                Assert.StartsWith("== EditCityActivity", screens[5].Split('\n')[1]);
                // A city without a name is not saved.
                Assert.Contains("toast: Enter a city name", screens[6]);
                Assert.StartsWith("== EditNatalActivity", screens[11].Split('\n')[1]);
                Assert.Contains("*My cities", screens[11]);
                Assert.Contains("*Atlantis 30°00'N 20°00'W", screens[11]);
                // The new city is the list's only row.
                Assert.Matches("#lscity1 ListView\n     0: Atlantis 30°00'N 20°00'W\n   buttons", screens[12]);
            }
        }

        [Fact]
        public void TheChartsDatabaseIsRestoredFromItsBackupAndOnlyFromAFileOfThatName()
        {
            using (var device = new DeviceSession())
            {
                // Only a file named NatalData-backup is taken back; a copy under another name is
                // refused even with the same bytes.
                string backup = Path.Combine(device.Home, "NatalData-backup");
                string other = Path.Combine(device.Home, "charts-backup");
                var screens = device.Run("menu item_backup", "click backupBtn", "result " + backup);
                Assert.StartsWith("== BackupActivity \"NatalData\"", screens[1].Split('\n')[1]);
                Assert.Contains("-- picker: ", screens[2]);
                // Copied before the deletion below, so both files still hold Arnold
                // Schwarzenegger's chart.
                File.Copy(backup, other);

                screens = device.Run("menu item_natals", "item listGetChart 0", "menu item_natal_delete", "dialog positive",
                    "menu home", "menu item_backup", "click loadBtn", "result " + other, "click loadBtn", "result " + backup,
                    "menu item_natals");
                Assert.DoesNotContain("Arnold Schwarzenegger", screens[4]);
                Assert.Contains("toast: Wrong file", screens[8]);
                // A restore that succeeds returns to the main chart screen.
                Assert.StartsWith("== AstroChartActivity", screens[10].Split('\n')[1]);
                Assert.Contains("toast: Done", screens[10]);
                Assert.Contains(" | Arnold Schwarzenegger\n", screens[11]);
            }
        }

        /// <summary>The Sun's place within its sign: the first row of the objects list under the wheel.</summary>
        static string Sun(string screen)
        {
            // The text before the first space of row 0 is the Sun's degree and minute.
            return Regex.Match(screen, "#lvChartObjects ListView\n  0: ([^ ]+) \\|").Groups[1].Value;
        }
    }
}
