// Stand-in for Android's shared preferences (Mono.Android): typed values kept in a file in the
// personal folder (shared_prefs/NAME.json under HOME), so settings survive a restart.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Android.Content
{
    public interface ISharedPreferences
    {
        IDictionary<string, object> All { get; }
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutString(string key, string value);
        bool Commit();
    }

    internal class SharedPreferences : ISharedPreferences
    {
        private static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
        private readonly string file;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal static SharedPreferences Open(string name)
        {
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "shared_prefs", name + ".json");
            lock (open)
            {
                if (!open.TryGetValue(file, out var prefs)) open[file] = prefs = new SharedPreferences(file);
                return prefs;
            }
        }

        private SharedPreferences(string file)
        {
            this.file = file;
            if (!File.Exists(file)) return;
            // Each value is stored with its type: ["int", "5"].
            foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file)))
            {
                string v = kv.Value[1];
                values[kv.Key] = kv.Value[0] switch
                {
                    "int" => int.Parse(v, CultureInfo.InvariantCulture),
                    "float" => float.Parse(v, CultureInfo.InvariantCulture),
                    "bool" => bool.Parse(v),
                    _ => (object)v
                };
            }
        }

        public IDictionary<string, object> All
        {
            get { lock (values) return new Dictionary<string, object>(values); }
        }

        public ISharedPreferencesEditor Edit() { return new Editor(this); }

        private class Editor : ISharedPreferencesEditor
        {
            private readonly SharedPreferences prefs;
            private readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            internal Editor(SharedPreferences prefs) { this.prefs = prefs; }

            public ISharedPreferencesEditor PutBoolean(string key, bool value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor PutFloat(string key, float value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor PutInt(string key, int value) { changes[key] = value; return this; }
            /// <summary>
            /// A null value is stored under its key here; Android treats it as removing the key.
            /// </summary>
            public ISharedPreferencesEditor PutString(string key, string value) { changes[key] = value; return this; }

            /// <summary>
            /// Always true; a failed write throws here, where Android's Commit returns false.
            /// </summary>
            public bool Commit()
            {
                lock (prefs.values)
                {
                    foreach (var kv in changes) prefs.values[kv.Key] = kv.Value;
                    var stored = prefs.values.ToDictionary(kv => kv.Key, kv => kv.Value switch
                    {
                        int i => new[] { "int", i.ToString(CultureInfo.InvariantCulture) },
                        float f => new[] { "float", f.ToString("R", CultureInfo.InvariantCulture) },
                        bool b => new[] { "bool", b.ToString() },
                        _ => new[] { "string", (string)kv.Value }
                    });
                    Directory.CreateDirectory(Path.GetDirectoryName(prefs.file));
                    File.WriteAllText(prefs.file, JsonSerializer.Serialize(stored));
                }
                return true;
            }
        }
    }
}
