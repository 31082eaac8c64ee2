// Stand-in for the part of Android that runs the app: the main loop, the back stack of activities
// (started, paused, resumed and finished in Android's order), the dialogs on screen, the pending
// document or image picker, and the log of what the app showed outside its screens (toasts,
// notifications, intents for other apps). The device drives it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Uri = Android.Net.Uri;

namespace Android.App
{
    public class ActivityThread
    {
        public static ActivityThread Current { get; } = new ActivityThread();

        public UiLoop Loop { get; } = new UiLoop();
        public AlarmManager Alarms { get; } = new AlarmManager();
        public NotificationManager Notifications { get; } = new NotificationManager();

        private readonly List<Activity> stack = new List<Activity>();
        private readonly Queue<(Context From, Intent Intent, int Request)> starting = new Queue<(Context, Intent, int)>();
        private readonly List<string> events = new List<string>();
        internal readonly List<Dialog> Dialogs = new List<Dialog>();
        private bool settleQueued;

        /// <summary>The activity on screen.</summary>
        public Activity Top => stack.LastOrDefault(a => !a.IsFinishing);
        /// <summary>The dialog on top of the screen.</summary>
        public Dialog TopDialog => Dialogs.LastOrDefault();
        /// <summary>The outside picker (document or image) the app waits on, or null.</summary>
        public Intent Picker => picker.Intent;
        private (Activity Caller, int Request, Intent Intent) picker;

        /// <summary>The activity marked MainLauncher = true in the given assembly.</summary>
        public static Type FindLauncher(Assembly app)
        {
            return app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        }

        /// <summary>The title an activity starts with, as on Android: its label in the manifest (copied
        /// to the output), else the application's label.</summary>
        private static string Label(Type activity)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
            if (!File.Exists(file)) return null;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var app = XDocument.Load(file).Root.Element("application");
            var entry = app?.Elements("activity").FirstOrDefault(a =>
                string.Equals((string)a.Attribute(android + "name"), activity.FullName, StringComparison.OrdinalIgnoreCase));
            return Resources.Instance.Text((string)entry?.Attribute(android + "label") ?? (string)app?.Attribute(android + "label"));
        }

        public void Start(Type activity) { StartActivity(Application.Context, new Intent(Application.Context, activity), -1); }

        /// <summary>Records a line for the device to print (toasts, notifications, intents, errors).</summary>
        public void Report(string line) { lock (events) events.Add(line); }

        public List<string> TakeReports()
        {
            lock (events)
            {
                var lines = new List<string>(events);
                events.Clear();
                return lines;
            }
        }

        internal void StartActivity(Context from, Intent intent, int request)
        {
            if (intent.Component != null && typeof(Activity).IsAssignableFrom(intent.Component))
            {
                starting.Enqueue((from, intent, request));
                RequestSettle();
                return;
            }
            Report("intent: " + intent);
            // A chooser asks the user to pick the app for the intent it wraps.
            var target = intent.Action == Intent.ActionChooser && intent.Extras.TryGetValue(Intent.ExtraIntent, out object inner) ? (Intent)inner : intent;
            bool pick = target.Action == Intent.ActionGetContent || target.Action == Intent.ActionOpenDocument || target.Action == Intent.ActionCreateDocument;
            if (pick && request >= 0 && from is Activity caller)
            {
                picker = (caller, request, intent);
                Loop.Post(_ => { caller.Pause(); caller.Stop(); }, null);
            }
        }

        /// <summary>Answers the pending picker with a file (path), or cancels it (null).</summary>
        public void AnswerPicker(string path)
        {
            var (caller, request, _) = picker;
            if (caller == null) throw new InvalidOperationException("no picker is open");
            picker = default;
            caller.Restart();
            caller.Start();
            var data = path == null ? null : new Intent { Data = Uri.FromFile(new Java.IO.File(path)) };
            caller.ActivityResult(request, path == null ? Result.Canceled : Result.Ok, data);
            caller.Resume();
        }

        /// <summary>Back: cancels the top dialog or picker, else the top activity handles it.</summary>
        public void Back()
        {
            if (TopDialog != null) TopDialog.Cancel();
            else if (picker.Caller != null) AnswerPicker(null);
            else Top?.OnBackPressed();
        }

        internal void FinishAffinity(Activity activity)
        {
            foreach (var a in stack.Take(stack.IndexOf(activity) + 1)) a.IsFinishing = true;
            RequestSettle();
        }

        internal void RequestSettle()
        {
            if (settleQueued) return;
            settleQueued = true;
            Loop.Post(_ => Settle(), null);
        }

        /// <summary>Brings the stack to rest: starts what was asked, finishes what finished, and leaves
        /// the top activity resumed and the others stopped, in Android's order.</summary>
        private void Settle()
        {
            settleQueued = false;
            while (true)
            {
                if (starting.Count > 0)
                {
                    var (from, intent, request) = starting.Dequeue();
                    stack.FirstOrDefault(a => a.State == ActivityState.Resumed)?.Pause();
                    var activity = (Activity)Activator.CreateInstance(intent.Component);
                    activity.Intent = intent;
                    activity.ActionBar.Title = Label(intent.Component);
                    if (request >= 0 && from is Activity caller) activity.ResultTo = (caller, request);
                    stack.Add(activity);
                    activity.Create();
                    if (!activity.IsFinishing)
                    {
                        activity.Start();
                        activity.Resume();
                    }
                    continue;
                }
                var top = Top;
                var finishing = stack.Where(a => a.IsFinishing).ToList();
                foreach (var f in finishing)
                {
                    if (f.State == ActivityState.Resumed) f.Pause();
                    if (f.ResultTo.Caller != null) f.ResultTo.Caller.Results.Add((f.ResultTo.Request, Result.Canceled, null));
                    stack.Remove(f);
                }
                if (top != null && top.State != ActivityState.Resumed)
                {
                    if (top.State == ActivityState.Stopped) top.Restart();
                    if (top.State != ActivityState.Paused) top.Start();
                    foreach (var r in top.Results.ToList()) top.ActivityResult(r.Request, r.Code, r.Data);
                    top.Results.Clear();
                    top.Resume();
                }
                foreach (var f in finishing)
                {
                    if (f.State == ActivityState.Started || f.State == ActivityState.Paused) f.Stop();
                    f.Destroy();
                    Dialogs.RemoveAll(d => d.Context == f);
                }
                foreach (var a in stack.Where(a => a != top && (a.State == ActivityState.Paused || a.State == ActivityState.Started)).ToList())
                {
                    a.Stop();
                    if (a.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) a.IsFinishing = true;
                }
                if (top != null && top.State == ActivityState.Resumed) top.CreateOptionsMenu();
                if (starting.Count == 0 && !stack.Any(a => a.IsFinishing)) break;
            }
        }
    }
}
