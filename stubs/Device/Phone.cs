// Stand-in for the phone: holds the personal folder, starts the app and answers typed commands.
// It runs the app's own classes only and prints what they put on the screen.
using System;
using System.IO;
using Android.App;

namespace Device
{
    public class Phone
    {
        private readonly TextWriter output;

        public Phone(string home, bool tablet, TextWriter output)
        {
            this.output = output;
            Directory.CreateDirectory(home);
            // The app's personal folder (Environment.SpecialFolder.Personal) is HOME on this system.
            Environment.SetEnvironmentVariable("HOME", Path.GetFullPath(home));
        }

        public void Boot()
        {
            var launcher = ActivityThread.FindLauncher(typeof(AstrologicalChartsFree.Planet).Assembly);
            if (launcher == null)
                output.WriteLine("error: the app has no launcher activity");
            else
                ActivityThread.Current.Start(launcher);
            Print();
        }

        /// <summary>Runs one command; false ends the session.</summary>
        public bool Command(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "quit":
                    return false;
                case "back":
                    ActivityThread.Current.Back();
                    break;
                case "show":
                    break;
                default:
                    output.WriteLine("error: unknown command " + words[0]);
                    return true;
            }
            Print();
            return true;
        }

        public void Print()
        {
            var top = ActivityThread.Current.Top;
            output.WriteLine(top == null ? "== (no activity)" : "== " + top.GetType().Name);
        }
    }
}
