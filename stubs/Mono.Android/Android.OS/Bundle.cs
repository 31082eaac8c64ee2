// Stand-in for Android.OS types (Mono.Android): Bundle, Build, Process, SystemClock, Handler, IBinder.
using System;
using System.Diagnostics;
using Android.App;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }

    public interface IBinder { }

    public class CancellationSignal : Java.Lang.Object { }

    public enum BuildVersionCodes { S = 31, Tiramisu = 33 }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }

    public static class Process
    {
        public static int MyPid() { return Environment.ProcessId; }

        /// <summary>Inert: ending the app's process would end the host (the device or a test).</summary>
        public static void KillProcess(int pid) { ActivityThread.Current.Report("the app ended its process"); }
    }

    public static class SystemClock
    {
        private static readonly Stopwatch Uptime = Stopwatch.StartNew();
        /// <summary>Milliseconds the device's clock has been moved on (by firing alarms).</summary>
        internal static long Skipped;
        public static long ElapsedRealtime() { return Uptime.ElapsedMilliseconds + Skipped; }
    }

    /// <summary>Runs callbacks on the device's loop.</summary>
    public class Handler : Java.Lang.Object
    {
        public bool Post(Action action) { ActivityThread.Current.Loop.Post(_ => action(), null); return true; }
    }
}
