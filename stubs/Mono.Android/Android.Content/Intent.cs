// Stand-in for Android.Content.Intent (Mono.Android): an action or a target activity, data and extras.
using System;
using System.Collections.Generic;
using System.Linq;
using Uri = Android.Net.Uri;

namespace Android.Content
{
    public class Intent : Java.Lang.Object
    {
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionCreateDocument = "android.intent.action.CREATE_DOCUMENT";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        internal readonly Dictionary<string, object> Extras = new Dictionary<string, object>();

        public Intent() { }
        public Intent(Context packageContext, Type type) { Component = type; }
        public Intent(string action) { Action = action; }
        public Intent(string action, Uri uri) { Action = action; Data = uri; }

        /// <summary>The class the intent names (an activity or a receiver of the app), or null.</summary>
        public Type Component { get; internal set; }
        public string Action { get; private set; }
        public Uri Data { get; set; }
        public string MimeType { get; private set; }

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetType(string type) { MimeType = type; return this; }

        public Intent PutExtra(string name, int value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, string value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, string[] value) { Extras[name] = value; return this; }

        public int GetIntExtra(string name, int defaultValue)
        {
            return Extras.TryGetValue(name, out object v) && v is int i ? i : defaultValue;
        }

        public string GetStringExtra(string name)
        {
            return Extras.TryGetValue(name, out object v) ? v as string : null;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.Extras[ExtraIntent] = target;
            chooser.Extras[ExtraTitle] = title;
            return chooser;
        }

        /// <summary>How the device prints an intent for an outside app.</summary>
        public override string ToString()
        {
            // Unlike Android's own text form of an Intent, the action and extra prefixes are
            // dropped and the extras are listed in key order.
            var parts = new List<string> { Action?.Replace("android.intent.action.", "") ?? Component?.Name };
            if (Data != null) parts.Add(Data.ToString());
            if (MimeType != null) parts.Add("type=" + MimeType);
            foreach (var kv in Extras.OrderBy(kv => kv.Key, StringComparer.Ordinal))
            {
                string value = kv.Value is string[] a ? string.Join(",", a) : kv.Value is Intent i ? "(" + i + ")" : Convert.ToString(kv.Value);
                parts.Add(kv.Key.Replace("android.intent.extra.", "") + "=" + value);
            }
            return string.Join(" ", parts);
        }
    }
}
