// Stand-in for the phone: starts the app's launcher activity, then reads one command a line
// from FILE or standard input and prints the screen after each.
// Usage: Device [--home DIR] [--tablet] [FILE]      (DIR: the app's personal folder)
// Commands (ID is a resource id name, or the type of a view made without one; N counts from 0; lines starting with # are skipped):
//   show | click ID [ROW] | longclick ID [ROW] | item ID N [ROW] | text ID VALUE... | menu ID | menu home
//   tab N | dialog positive|negative|neutral | dialog item N | date Y M D (M from 1) | time H M
//   back | result PATH | alarms | fire | quit
// An unknown id or command prints one error line; an exception of the app prints one error line
// and the session goes on. The exit code is 0 after quit or the end of the input.
using System;
using System.IO;

namespace Device
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string home = Path.Combine(Path.GetTempPath(), "astrocharts-home");
            bool tablet = false;
            string file = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--home" && i + 1 < args.Length) home = args[++i];
                else if (args[i] == "--tablet") tablet = true;
                else file = args[i];
            }
            TextReader input = file == null ? Console.In : new StreamReader(file);
            var output = Console.Out;
            // An exception on a thread of the app's own ends the process, as on Android: say why first.
            AppDomain.CurrentDomain.UnhandledException += (s, e) => output.WriteLine("error: the app crashed: " + e.ExceptionObject);
            var phone = new Phone(home, tablet, output);
            phone.Boot(typeof(AstrologicalChartsFree.Planet).Assembly);
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                output.WriteLine("> " + line);
                if (!phone.Command(line)) break;
            }
            output.Flush();
            return 0;
        }
    }
}
