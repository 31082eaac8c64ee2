// Stand-in for the phone: holds the personal folder, starts the app and answers typed commands.
// It runs the app's own classes only and prints what they put on the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content.Res;

using Android.Views;
using Android.Widget;

namespace Device
{
    public class Phone
    {
        private readonly TextWriter output;
        private readonly ActivityThread thread = ActivityThread.Current;
        private readonly Screen screen;

        public Phone(string home, bool tablet, TextWriter output)
        {
            this.output = output;
            Directory.CreateDirectory(home);
            // The app's personal folder (Environment.SpecialFolder.Personal): on .NET it is the XDG
            // documents folder ($HOME/Documents, "" while that is missing) unless XDG_DOCUMENTS_DIR names one.
            Environment.SetEnvironmentVariable("HOME", Path.GetFullPath(home));
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Path.GetFullPath(home));
            Resources.Tablet = tablet;
            thread.Loop.Attach();
            screen = new Screen(output);
        }

        /// <summary>How long the device waits for background work that shows no sign of life.</summary>
        public TimeSpan Patience { get; set; } = TimeSpan.FromMinutes(5);

        private static Resources Res => Application.Context.Resources;

        /// <summary>Starts the activity marked MainLauncher = true and prints the screen.</summary>
        public void Boot(Assembly app)
        {
            var launcher = ActivityThread.FindLauncher(app);
            if (launcher == null)
            {
                output.WriteLine("error: the app has no launcher activity");
                return;
            }
            Run(() => thread.Start(launcher));
            Print();
        }

        /// <summary>Runs one command and prints the screen; false ends the session.</summary>
        public bool Command(string line)
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return true;
            Action action;
            try
            {
                action = Parse(w, line);
            }
            catch (CommandException e)
            {
                output.WriteLine("error: " + e.Message);
                return true;
            }
            if (action == null) return false;
            Run(action);
            Print();
            return true;
        }

        private Action Parse(string[] w, string line)
        {
            int Int(int i)
            {
                if (w.Length <= i || !int.TryParse(w[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out int n))
                    throw new CommandException(w[0] + ": a number is missing");
                return n;
            }
            string Arg(int i) { return w.Length > i ? w[i] : throw new CommandException(w[0] + ": an argument is missing"); }
            switch (w[0])
            {
                case "quit": return null;
                case "show": return () => { };
                case "back": return thread.Back;
                case "click":
                    {
                        var view = Find<View>(Arg(1), w.Length > 2 ? Int(2) : -1, w.Length > 3 ? w[3] : null);
                        if (!view.Enabled) throw new CommandException(w[1] + " is disabled");
                        // As on the phone, a tap on a view that takes none goes to the nearest enclosing view that does.
                        var target = view;
                        while (!target.Clickable && target.Parent != null) target = target.Parent;
                        if (!target.Clickable) target = view;
                        return () => target.PerformClick();
                    }
                case "longclick":
                    {
                        var view = Find<View>(Arg(1), w.Length > 2 ? Int(2) : -1, w.Length > 3 ? w[3] : null);
                        return () => view.PerformLongClick();
                    }
                case "text":
                    {
                        var view = Find<TextView>(Arg(1));
                        string[] parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                        string value = parts.Length > 2 ? parts[2] : "";
                        return () => view.Text = value;
                    }
                case "item":
                    {
                        int row = w.Length > 3 ? Int(3) : -1;
                        var view = Find<View>(Arg(1), row);
                        int n = Int(2);
                        if (view is AdapterView rows && (n < 0 || n >= (rows.Items?.Count ?? 0))) throw new CommandException(w[1] + " has no row " + n);
                        switch (view)
                        {
                            // A spinner in a list row is not on the screen's tree, so its layout
                            // passes (the selection it was shown with, then the user's) run here.
                            case AbsSpinner spinner when row >= 0:
                                return () =>
                                {
                                    for (int pass = 0; pass < 100 && spinner.Layout(); pass++) { }
                                    spinner.SetSelection(n);
                                    for (int pass = 0; pass < 100 && spinner.Layout(); pass++) { }
                                };
                            case AbsSpinner spinner: return () => spinner.SetSelection(n);
                            case AdapterView list: return () => list.PerformItemClick(n);
                            case NumberPicker picker: return () => picker.Turn(n);
                            case SeekBar bar: return () => bar.Drag(n);
                            default: throw new CommandException(w[1] + " has no rows");
                        }
                    }
                case "menu":
                    {
                        if (thread.TopDialog != null) throw new CommandException("a dialog is open");
                        var top = thread.Top ?? throw new CommandException("no activity");
                        if (!top.ActionBar.IsShowing) throw new CommandException("the action bar is hidden");
                        IMenuItem item;
                        if (Arg(1) == "home")
                        {
                            if (!top.ActionBar.HomeEnabled) throw new CommandException("the action bar has no home button");
                            item = new Menu().Add(0, Android.Resource.Id.Home, 0, "home");
                        }
                        else
                            item = (top.OptionsMenu as Menu)?.Items.FirstOrDefault(i => Screen.Name(i.ItemId) == w[1])
                                ?? throw new CommandException("no menu item " + w[1]);
                        return () => top.SelectMenuItem(item);
                    }
                case "tab":
                    {
                        if (thread.TopDialog != null) throw new CommandException("a dialog is open");
                        var bar = thread.Top?.ActionBar;
                        int n = Int(1);
                        if (bar == null || n < 0 || n >= bar.Tabs.Count) throw new CommandException("no tab " + n);
                        if (!bar.IsShowing) throw new CommandException("the action bar is hidden");
                        return () => bar.SelectTab(bar.Tabs[n]);
                    }
                case "dialog":
                    {
                        var dialog = thread.TopDialog as AlertDialog ?? throw new CommandException("no dialog");
                        switch (Arg(1))
                        {
                            case "positive": return Press(dialog, AlertDialog.ButtonPositive);
                            case "negative": return Press(dialog, AlertDialog.ButtonNegative);
                            case "neutral": return Press(dialog, AlertDialog.ButtonNeutral);
                            case "item":
                                int n = Int(2);
                                if (dialog.Items == null || n < 0 || n >= dialog.Items.Length) throw new CommandException("the dialog has no item " + n);
                                return () => dialog.Choose(n);
                            default: throw new CommandException("dialog: positive, negative, neutral or item N");
                        }
                    }
                case "date":
                    {
                        var dialog = thread.TopDialog as DatePickerDialog ?? throw new CommandException("no date picker");
                        int y = Int(1), m = Int(2), d = Int(3);
                        return () => dialog.SetDate(y, m - 1, d);
                    }
                case "time":
                    {
                        var dialog = thread.TopDialog ?? throw new CommandException("no time picker");
                        int h = Int(1), m = Int(2);
                        var views = Screen.Tree(dialog.ContentView).ToList();
                        var picker = views.OfType<TimePicker>().FirstOrDefault();
                        var wheels = views.OfType<NumberPicker>().ToList();
                        if (picker == null && wheels.Count < 2) throw new CommandException("no time picker");
                        return () =>
                        {
                            if (picker != null) picker.SetTime(h, m);
                            else { wheels[0].Turn(h); wheels[1].Turn(m); }
                            if (dialog is AlertDialog alert && alert.ButtonTexts.Any(b => b.Key == AlertDialog.ButtonPositive))
                                alert.Press(AlertDialog.ButtonPositive);
                        };
                    }
                case "result":
                    {
                        if (thread.Picker == null) throw new CommandException("no picker is open");
                        string path = Path.GetFullPath(line.Substring(line.IndexOf("result", StringComparison.Ordinal) + 6).Trim());
                        return () => thread.AnswerPicker(path);
                    }
                case "alarms":
                    return () =>
                    {
                        var alarms = thread.Alarms.List().ToList();
                        if (alarms.Count == 0) output.WriteLine("no alarms");
                        alarms.ForEach(output.WriteLine);
                    };
                case "fire":
                    return () => output.WriteLine("fired " + thread.Alarms.Fire() + " alarm(s)");
                default:
                    throw new CommandException("unknown command " + w[0]);
            }
        }

        private static Action Press(AlertDialog dialog, int which)
        {
            if (!dialog.ButtonTexts.Any(b => b.Key == which)) throw new CommandException("the dialog has no such button");
            return () => dialog.Press(which);
        }

        /// <summary>The view with that id name (or, without an id, of that type) on the top dialog, or else on the top activity's screen;
        /// NAME:N is the N-th (from 0) such view; with a row number, the view in that row of a list on the screen (of the list with id name list, if given).</summary>
        private T Find<T>(string name, int row = -1, string list = null) where T : View
        {
            int nth = 0, colon = name.LastIndexOf(':');
            if (colon > 0 && int.TryParse(name.Substring(colon + 1), NumberStyles.None, CultureInfo.InvariantCulture, out nth))
                name = name.Substring(0, colon);
            else nth = 0;
            int id = Res.GetIdentifier(name, "id", null);
            if (id == 0 && name.StartsWith("android:")) id = name == "android:text1" ? Android.Resource.Id.Text1 : 0;
            var dialog = thread.TopDialog;
            var roots = dialog != null
                ? new[] { dialog.ContentView, (dialog as AlertDialog)?.CustomTitle }
                : new[] { thread.Top?.DecorView };
            var views = roots.Where(r => r != null).SelectMany(Screen.Tree);
            if (row >= 0)
                views = views.OfType<AdapterView>().ToList().Where(l => row < (l.Items?.Count ?? 0) && (list == null || Screen.Name(l.Id) == list))
                    .SelectMany(l => Screen.Tree(l.Items.GetView(row, null, l)));
            // A view the app made without an id is named by its type.
            var view = views.Where(v => id != 0 ? v.Id == id : v.Id <= 0 && v.GetType().Name == name).Skip(nth).FirstOrDefault()
                ?? throw new CommandException((id == 0 ? "no view with id or type " : "no view ") + name + (nth > 0 ? " number " + nth : "") + (row >= 0 ? " in row " + row : "") + " on the screen");
            return view as T ?? throw new CommandException(name + " is a " + view.GetType().Name);
        }

        /// <summary>Runs an action on the app's main thread, then lets the app settle: posted callbacks
        /// and background work run to the end, and spinners report their selection.</summary>
        private void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { Error(e); }
            for (int pass = 0; pass < 100; pass++)
            {
                if (!thread.Loop.Pump(Patience, Error))
                {
                    output.WriteLine("error: background work still running after " + Patience.TotalSeconds + " s");
                    return;
                }
                bool fired = false;
                foreach (var list in screen.Roots().SelectMany(Screen.Tree).OfType<AdapterView>().ToList())
                {
                    try { fired |= list.Layout(); }
                    catch (Exception e) { Error(e); fired = true; }
                }
                if (!fired) return;
            }
        }

        private void Print()
        {
            try { screen.Print(); }
            catch (Exception e) { Error(e); }
        }

        private void Error(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            output.WriteLine("error: " + Screen.Describe(e));
        }

        private class CommandException : Exception
        {
            public CommandException(string message) : base(message) { }
        }
    }
}
