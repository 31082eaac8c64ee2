using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace AstrologicalChartsFree.Tests
{
    /// <summary>
    /// Runs the phone stand-in (stubs/Device) in its own process over a personal folder of this
    /// session, with the commands a user would type. Run hands back the screens it printed: [0] is
    /// the screen at start, [n] the one after the n-th command (with the "> command" line first).
    /// The folder lives until Dispose, so a second Run starts the app again on the same data.
    /// </summary>
    public sealed class DeviceSession : IDisposable
    {
        public string Home { get; }

        /// <summary>Everything the last run printed.</summary>
        public string Output { get; private set; }

        public DeviceSession()
        {
            Home = Path.Combine(Path.GetTempPath(), "astrocharts-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Home);
        }

        public List<string> Run(params string[] commands)
        {
            return Run(false, commands);
        }

        public List<string> Run(bool tablet, params string[] commands)
        {
            string file = Path.Combine(Path.GetTempPath(), "astrocharts-commands-" + Guid.NewGuid().ToString("N"));
            File.WriteAllLines(file, commands);
            try
            {
                var psi = new ProcessStartInfo("dotnet")
                {
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false
                };
                psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Device.dll"));
                psi.ArgumentList.Add("--home");
                psi.ArgumentList.Add(Home);
                if (tablet)
                    psi.ArgumentList.Add("--tablet");
                psi.ArgumentList.Add(file);

                using (var process = Process.Start(psi))
                {
                    var errors = process.StandardError.ReadToEndAsync();
                    string output = process.StandardOutput.ReadToEnd();
                    if (!process.WaitForExit(120000))
                    {
                        process.Kill(true);
                        throw new TimeoutException("the device did not end: " + output);
                    }
                    Output = output + errors.Result;
                }
            }
            finally
            {
                File.Delete(file);
            }

            var screens = new List<string>();
            var screen = new StringBuilder();
            foreach (string line in Output.Split('\n'))
            {
                if (line.StartsWith("> "))
                {
                    screens.Add(screen.ToString());
                    screen.Clear();
                }
                screen.Append(line).Append('\n');
            }
            screens.Add(screen.ToString());
            return screens;
        }

        public void Dispose()
        {
            if (Directory.Exists(Home))
                Directory.Delete(Home, true);
        }
    }

    /// <summary>
    /// Reading the device's screen print: a view's text, a list's rows, the main screen's date and
    /// object rows.
    /// </summary>
    public static class ScreenText
    {
        /// <summary>The text of the view with that id.</summary>
        public static string Text(string screen, string id)
        {
            return Regex.Match(screen, "#" + id + " [A-Za-z]+ \"([^\"]*)\"").Groups[1].Value;
        }

        /// <summary>The rows of the list with that id (or of the first view of that type, e.g.
        /// "ListView"), without their numbers and selection marks.</summary>
        public static string[] Rows(string screen, string list)
        {
            string head = list.StartsWith("List") ? list : "#" + list + " ";
            return screen.Split('\n').SkipWhile(l => !l.StartsWith(head)).Skip(1).TakeWhile(l => l.StartsWith("  "))
                .Select(l => Regex.Replace(l, "^  \\*?\\d+: ", "")).ToArray();
        }

        /// <summary>The moment the main screen's step buttons move (the last one of its date line).</summary>
        public static DateTime ChartDate(string screen)
        {
            string line = Text(screen, "tvChartDate");
            return DateTime.Parse(line.Substring(line.LastIndexOf('–') + 1), CultureInfo.CurrentCulture);
        }

        /// <summary>Row n of the main screen's objects list.</summary>
        public static string ChartRow(string screen, int n)
        {
            return Rows(screen, "lvChartObjects")[n];
        }
    }
}
