// Stand-in for the phone's display: prints what the app put on the screen, as text.
// `== Activity "title"`, the tabs and menu, one line per view with an id or text (lists print
// their rows as their adapters make them, the app's drawing views the texts they draw), the top
// dialog, then what happened outside the screen since the last command.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace Device
{
    internal class Screen
    {
        private readonly TextWriter output;
        private readonly ActivityThread thread = ActivityThread.Current;

        internal Screen(TextWriter output) { this.output = output; }

        /// <summary>The roots of what is on the screen: the top activity's window and the top dialog.</summary>
        internal IEnumerable<View> Roots()
        {
            if (thread.Top != null) yield return thread.Top.DecorView;
            var dialog = thread.TopDialog;
            if (dialog?.ContentView != null) yield return dialog.ContentView;
            if ((dialog as AlertDialog)?.CustomTitle != null) yield return ((AlertDialog)dialog).CustomTitle;
        }

        /// <summary>The visible views of a tree, depth first.</summary>
        internal static IEnumerable<View> Tree(View root)
        {
            if (root == null || root.Visibility != ViewStates.Visible) yield break;
            yield return root;
            if (root is ViewGroup group)
                for (int i = 0; i < group.ChildCount; i++)
                    foreach (var v in Tree(group.GetChildAt(i))) yield return v;
        }

        internal static string Name(int id)
        {
            if (id == 0) return null;
            try { return Application.Context.Resources.GetResourceEntryName(id); }
            catch (Exception) { return id.ToString(CultureInfo.InvariantCulture); }
        }

        internal static string Describe(Exception e)
        {
            string where = new System.Diagnostics.StackTrace(e).GetFrames()
                .Select(f => f.GetMethod()).FirstOrDefault(m => m?.DeclaringType?.Namespace?.StartsWith("AstrologicalChartsFree") == true) is MethodBase m
                ? " (at " + m.DeclaringType.Name + "." + m.Name + ")" : "";
            return e.GetType().Name + ": " + e.Message.Replace("\n", " ") + where;
        }

        private static string Quote(string s) { return "\"" + (s ?? "").Replace("\n", "\\n") + "\""; }

        internal void Print()
        {
            var top = thread.Top;
            if (top == null) output.WriteLine("== (no activity)");
            else
            {
                string title = top.ActionBar.Title ?? top.GetType().GetCustomAttribute<ActivityAttribute>()?.Label ?? "";
                output.WriteLine("== " + top.GetType().Name + " " + Quote(title));
                var bar = top.ActionBar;
                if (!bar.IsShowing) output.WriteLine("(action bar hidden)");
                else if (bar.Tabs.Count > 0)
                    output.WriteLine("tabs: " + string.Join(" | ", bar.Tabs.Select(t => (t == bar.SelectedTab ? "*" : "") + t.Position + " " + Quote(t.Text))));
                var items = (top.OptionsMenu as Menu)?.Items.Select(i => Name(i.ItemId) + " " + Quote(i.Title)).ToList() ?? new List<string>();
                if (bar.HomeEnabled) items.Add("home");
                if (items.Count > 0 && bar.IsShowing) output.WriteLine("menu: " + string.Join(" | ", items));
                Views(top.DecorView, "");
            }
            if (thread.Picker != null) output.WriteLine("-- picker: " + thread.Picker + " (answer with: result PATH)");
            if (thread.TopDialog != null) Dialog(thread.TopDialog);
            foreach (string line in thread.TakeReports()) output.WriteLine(line);
        }

        private void Dialog(Dialog dialog)
        {
            var alert = dialog as AlertDialog;
            output.WriteLine("-- " + dialog.GetType().Name + (alert?.Title != null ? " " + Quote(alert.Title) : ""));
            if (alert?.Message != null) output.WriteLine("   " + Quote(alert.Message));
            if (alert?.CustomTitle != null) Views(alert.CustomTitle, "   ");
            if (alert?.Items != null)
                for (int i = 0; i < alert.Items.Length; i++)
                    output.WriteLine("   " + (i == alert.CheckedItem ? "*" : "") + i + ": " + alert.Items[i]);
            if (dialog is DatePickerDialog date)
                output.WriteLine("   date " + date.DatePicker.Year + "-" + (date.DatePicker.Month + 1) + "-" + date.DatePicker.DayOfMonth);
            else Views(dialog.ContentView, "   ");
            if (alert != null && alert.ButtonTexts.Any())
                output.WriteLine("   buttons: " + string.Join(" | ", alert.ButtonTexts.OrderBy(b => -b.Key).Select(b =>
                    (b.Key == AlertDialog.ButtonPositive ? "positive " : b.Key == AlertDialog.ButtonNegative ? "negative " : "neutral ") + Quote(b.Value))));
        }

        /// <summary>One line per visible view with an id or text; lists add their rows, drawing views their texts.</summary>
        private void Views(View root, string indent)
        {
            foreach (var view in Tree(root))
            {
                string line = Line(view);
                if (line != null) output.WriteLine(indent + line);
                switch (view)
                {
                    case AbsSpinner spinner:
                        output.WriteLine(indent + "  rows: " + string.Join(" | ", Rows(spinner).Select((r, i) => (i == spinner.SelectedItemPosition ? "*" : "") + r)));
                        break;
                    case AdapterView list:
                        int check = (list as AbsListView)?.ChoiceMode == ChoiceMode.None ? -1 : ((AbsListView)list).CheckedItemPosition;
                        int n = 0;
                        foreach (string row in Rows(list)) output.WriteLine(indent + "  " + (n == check ? "*" : "") + n++ + ": " + row);
                        break;
                    default:
                        foreach (string text in Drawn(view)) output.WriteLine(indent + "  " + text);
                        break;
                }
            }
        }

        private static string Line(View view)
        {
            if (view.Id == Android.Resource.Id.Content) return null;
            string id = Name(view.Id);
            string text = null;
            switch (view)
            {
                case CompoundButton b: text = Quote(b.Text) + (b.Checked ? " [x]" : " [ ]"); break;
                case TextView t: text = t.Text.Length > 0 || id != null ? Quote(t.Text) : null; break;
                case AbsSpinner s: text = s.SelectedItemPosition < 0 ? "(empty)" : "[" + s.SelectedItemPosition + "]"; break;
                case NumberPicker p: text = Quote(p.DisplayedValues != null && p.Value - p.MinValue < p.DisplayedValues.Length ? p.DisplayedValues[p.Value - p.MinValue] : p.Value.ToString()); break;
                case ProgressBar p: text = p.Progress + "/" + p.Max; break;
                case ImageView i when i.Image != null:
                    text = i.Image is int res ? "@" + Name(res) : i.Image is Bitmap bm ? "bitmap " + bm.Width + "x" + bm.Height : ((Android.Net.Uri)i.Image).LastPathSegment;
                    break;
                case TimePicker p: text = (int)p.CurrentHour + ":" + ((int)p.CurrentMinute).ToString("00"); break;
            }
            if (id == null && text == null && !DrawsItself(view) && !(view is AdapterView)) return null;
            return (id != null ? "#" + id + " " : "") + view.GetType().Name + (text != null ? " " + text : "");
        }

        /// <summary>The texts of a list's rows, as its adapter's GetView makes them.</summary>
        private static IEnumerable<string> Rows(AdapterView list)
        {
            var adapter = list.Items;
            if (adapter == null) yield break;
            for (int i = 0; i < adapter.Count; i++)
            {
                string row;
                try
                {
                    var view = adapter.GetView(i, null, list);
                    row = string.Join(" | ", Tree(view).SelectMany(v =>
                        v is CompoundButton b ? new[] { b.Text + (b.Checked ? " [x]" : " [ ]") }
                        : v is AbsSpinner s ? new[] { "[" + s.SelectedItemPosition + "]" }
                        : v is TextView t ? (t.Text.Length > 0 ? new[] { t.Text.Replace("\n", "\\n") } : new string[0])
                        : Drawn(v)));
                }
                catch (Exception e) { row = "error: " + Describe(e); }
                yield return row;
            }
        }

        private static bool DrawsItself(View view)
        {
            var type = view.GetType();
            if (type.Assembly == typeof(View).Assembly) return false;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            return type.GetMethod("OnDraw", flags).DeclaringType != typeof(View) || type.GetMethod("Draw", flags, new[] { typeof(Canvas) }).DeclaringType != typeof(View);
        }

        /// <summary>The texts an app's view draws on a screen-size canvas: "text" x,y.</summary>
        private static IEnumerable<string> Drawn(View view)
        {
            if (!DrawsItself(view)) return new string[0];
            var metrics = view.Resources.DisplayMetrics;
            var canvas = new Canvas(metrics.WidthPixels, metrics.HeightPixels);
            try { view.Draw(canvas); }
            catch (Exception e) { return new[] { "error: " + Describe(e) }; }
            return canvas.Texts.Select(t => Quote(t.Text) + " " + Math.Round(t.X).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(t.Y).ToString(CultureInfo.InvariantCulture));
        }
    }
}
