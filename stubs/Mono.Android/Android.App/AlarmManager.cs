// Stand-in for Android's alarms and notifications (Mono.Android): AlarmManager keeps the alarms
// until the device fires them (the receiver's OnReceive runs); NotificationManager records what
// the app posts, for the device to print.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;

namespace Android.App
{
    public enum AlarmType { ElapsedRealtimeWakeup = 2, ElapsedRealtime = 3 }

    [Flags]
    public enum PendingIntentFlags { UpdateCurrent = 134217728, Mutable = 33554432 }

    public enum NotificationImportance { Default = 3 }

    public class PendingIntent : Java.Lang.Object
    {
        private static readonly List<PendingIntent> existing = new List<PendingIntent>();
        internal int RequestCode;
        internal Intent Intent;

        /// <summary>As on Android, the same request code and target give the same PendingIntent; UpdateCurrent takes the new extras.</summary>
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            var pending = existing.FirstOrDefault(p => p.RequestCode == requestCode && p.Intent.Component == intent.Component && p.Intent.Action == intent.Action);
            if (pending == null) existing.Add(pending = new PendingIntent { RequestCode = requestCode, Intent = intent });
            else if (flags.HasFlag(PendingIntentFlags.UpdateCurrent)) pending.Intent = intent;
            return pending;
        }
    }

    public class AlarmManager : Java.Lang.Object
    {
        private readonly List<(AlarmType Type, long At, PendingIntent Operation)> alarms = new List<(AlarmType, long, PendingIntent)>();

        /// <summary>Sets an alarm; one already set with the same PendingIntent is replaced.</summary>
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            alarms.RemoveAll(a => a.Operation == operation);
            alarms.Add((type, triggerAtMillis, operation));
        }

        /// <summary>The alarms set, as the device lists them: due in how many seconds, target, extras.</summary>
        public IEnumerable<string> List()
        {
            long now = SystemClock.ElapsedRealtime();
            return alarms.OrderBy(a => a.At).Select(a => "alarm in " + Math.Max(0, (a.At - now) / 1000) + "s: " + a.Operation.Intent);
        }

        /// <summary>Moves the clock on to the last alarm and delivers each alarm, in time order, to its receiver.</summary>
        public int Fire()
        {
            var due = alarms.OrderBy(a => a.At).ToList();
            alarms.Clear();
            if (due.Count > 0) SystemClock.Skipped += Math.Max(0, due[due.Count - 1].At - SystemClock.ElapsedRealtime());
            foreach (var alarm in due)
            {
                var intent = alarm.Operation.Intent;
                var receiver = (BroadcastReceiver)Activator.CreateInstance(intent.Component);
                receiver.OnReceive(Application.Context, intent);
            }
            return due.Count;
        }
    }

    public class Notification : Java.Lang.Object
    {
        internal string Title, Text;
        public override string ToString() { return Title + ": " + Text; }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        /// <summary>
        /// Importance is ignored in this stub. On Android it sets how intrusively the channel's
        /// notifications appear.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; }
        public string Id { get; }
        public string Name { get; }
        public string Description { get; set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        internal readonly Dictionary<string, NotificationChannel> Channels = new Dictionary<string, NotificationChannel>();

        public void CreateNotificationChannel(NotificationChannel channel) { Channels[channel.Id] = channel; }

        internal void Notify(int id, Notification notification)
        {
            ActivityThread.Current.Report("notification " + id + ": " + notification);
        }
    }
}

namespace Android.Support.V4.App
{
    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Uri = Android.Net.Uri;

    public class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            private readonly Notification notification = new Notification();

            public Builder(Context context, string channelId) { }

            public Builder SetAutoCancel(bool autoCancel) { return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetLargeIcon(Bitmap icon) { return this; }
            /// <summary>
            /// Icons, sound and auto-cancel are dropped in this stub, and a notification with no
            /// small icon is still posted. Android rejects posting one without a valid small icon.
            /// </summary>
            public Builder SetSmallIcon(int icon) { return this; }
            public Builder SetSound(Uri sound) { return this; }
            public Notification Build() { return notification; }
        }
    }

    public class NotificationManagerCompat : Java.Lang.Object
    {
        public static NotificationManagerCompat From(Context context) { return new NotificationManagerCompat(); }

        public void Notify(int id, Notification notification) { ActivityThread.Current.Notifications.Notify(id, notification); }
    }
}

namespace Android.Media
{
    public enum RingtoneType { Notification = 2 }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) { return Android.Net.Uri.Parse("content://settings/system/notification_sound"); }
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public static class Images
        {
            public static class Media
            {
                /// <summary>The picture a Uri names, with its real size.</summary>
                public static Android.Graphics.Bitmap GetBitmap(Android.Content.ContentResolver cr, Android.Net.Uri url)
                {
                    using (var stream = cr.OpenInputStream(url)) return Android.Graphics.BitmapFactory.DecodeStream(stream);
                }
            }
        }
    }
}
