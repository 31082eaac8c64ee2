// Stand-in for the phone: starts the app's launcher activity, then reads one command a line
// from FILE or standard input and prints the screen after each.
// Usage: Device [--home DIR] [--tablet] [FILE]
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
