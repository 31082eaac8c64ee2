// Stand-in for Android.App fragments (Mono.Android): a transaction's Add or Replace attaches the
// fragment to the activity, makes its view (OnCreateView) and puts it in the container;
// DialogFragment.Show shows the dialog of OnCreateDialog.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }
        public FragmentManager FragmentManager => Activity?.FragmentManager;
        internal View RootView;
        internal int ContainerId;

        public string GetString(int resId) { return Application.Context.GetString(resId); }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly Activity Activity;
        private readonly List<Fragment> added = new List<Fragment>();

        internal FragmentManager(Activity activity) { Activity = activity; }

        public FragmentTransaction BeginTransaction() { return new FragmentTransaction(this); }

        internal void Run(List<(int Container, Fragment Fragment, bool Replace)> ops)
        {
            foreach (var (containerId, fragment, replace) in ops)
            {
                var container = Activity.FindViewById<ViewGroup>(containerId)
                    ?? throw new ArgumentException("No view found for id 0x" + containerId.ToString("x") + " for fragment " + fragment.GetType().Name);
                if (replace)
                    foreach (var old in added.FindAll(f => f.ContainerId == containerId))
                    {
                        added.Remove(old);
                        container.RemoveView(old.RootView);
                    }
                fragment.Activity = Activity;
                fragment.ContainerId = containerId;
                added.Add(fragment);
                fragment.RootView = fragment.OnCreateView(Activity.LayoutInflater, container, null);
                if (fragment.RootView != null) container.AddView(fragment.RootView);
            }
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager manager;
        private readonly List<(int, Fragment, bool)> ops = new List<(int, Fragment, bool)>();

        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment) { ops.Add((containerViewId, fragment, false)); return this; }
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) { ops.Add((containerViewId, fragment, true)); return this; }

        /// <summary>
        /// Commit runs the operations at once and returns 0, where Android schedules them on the
        /// main thread and returns a back stack id or a negative number.
        /// </summary>
        public int Commit()
        {
            manager.Run(ops);
            ops.Clear();
            return 0;
        }
    }

    public class DialogFragment : Fragment
    {
        private bool dismissed;

        public Dialog Dialog { get; private set; }

        /// <summary>
        /// The tag is ignored and the dialog is shown at once; Android adds the fragment through a
        /// transaction first.
        /// </summary>
        public virtual void Show(FragmentManager manager, string tag)
        {
            Activity = manager.Activity;
            dismissed = false;
            var dialog = OnCreateDialog(null);
            if (dismissed) return;
            Dialog = dialog;
            dialog.Fragment = this;
            dialog.Show();
        }

        /// <summary>Without an override: a dialog holding the fragment's view.</summary>
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = new Dialog(Activity);
            dialog.SetContentView(OnCreateView(Activity.LayoutInflater, null, savedInstanceState));
            return dialog;
        }

        public void Dismiss()
        {
            dismissed = true;
            Dialog?.Dismiss();
        }

        public virtual void OnCancel(IDialogInterface dialog) { }
        public virtual void OnDismiss(IDialogInterface dialog) { }
    }
}
