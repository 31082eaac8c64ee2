// Stand-in for the part of Android that keeps the activities of the app: a back stack that
// starts, pauses, resumes and finishes them in Android's order. The device drives it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Android.App
{
    public class ActivityThread
    {
        public static ActivityThread Current { get; } = new ActivityThread();

        private readonly List<Activity> stack = new List<Activity>();

        public Activity Top => stack.Count == 0 ? null : stack[stack.Count - 1];

        /// <summary>The activity marked MainLauncher = true in the given assembly.</summary>
        public static Type FindLauncher(Assembly app)
        {
            return app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        }

        public void Start(Type type)
        {
            var previous = Top;
            previous?.PerformPause();
            var activity = (Activity)Activator.CreateInstance(type);
            stack.Add(activity);
            activity.PerformCreate(null);
            if (activity.IsFinishing) { Remove(activity); previous?.PerformResume(); return; }
            activity.PerformStart();
            activity.PerformResume();
            if (previous != null)
            {
                previous.PerformStop();
                if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                    Remove(previous);
            }
        }

        internal void Finished(Activity activity)
        {
            if (!stack.Contains(activity)) return;
            bool wasTop = activity == Top;
            if (wasTop)
            {
                activity.PerformPause();
                Remove(activity);
                var next = Top;
                if (next != null)
                {
                    next.PerformRestart();
                    next.PerformStart();
                    next.PerformResume();
                }
                activity.PerformStop();
            }
            else Remove(activity);
            activity.PerformDestroy();
        }

        private void Remove(Activity activity)
        {
            stack.Remove(activity);
        }

        public void Back()
        {
            Top?.OnBackPressed();
        }
    }
}
