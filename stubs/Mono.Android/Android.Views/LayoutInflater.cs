// Stand-in for Android.Views.LayoutInflater (Mono.Android): builds views from the app's layout
// files (Resources/layout/NAME.xml in the output). Framework tags become Android.Widget views,
// other tags the app's own View classes (constructor (Context, IAttributeSet)). The framework's
// list-item layouts are built in: one TextView with the id Android.Resource.Id.Text1.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly Dictionary<int, XElement> layouts = new Dictionary<int, XElement>();
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private readonly Context context;

        internal LayoutInflater(Context context) { this.context = context; }

        public static LayoutInflater From(Context context) { return new LayoutInflater(context); }

        public View Inflate(int resource, ViewGroup root) { return Inflate(resource, root, root != null); }

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            View view;
            // Ids in this range give a lone TextView with id Text1 here; Android inflates the
            // framework's layout.
            if (resource >= 0x01090000 && resource < 0x01100000)
                view = new TextView(context) { Id = Android.Resource.Id.Text1 };
            else
            {
                XElement layout;
                lock (layouts)
                    if (!layouts.TryGetValue(resource, out layout))
                        layouts[resource] = layout = XDocument.Load(context.Resources.File_(resource)).Root;
                // A merge layout is added to the root here even when attachToRoot is false;
                // Android throws InflateException then, and also for a null root.
                if (layout.Name.LocalName == "merge")
                {
                    if (root == null) throw new InvalidOperationException("<merge /> needs a root to inflate into");
                    foreach (var child in layout.Elements()) root.AddView(Build(child, root));
                    return root;
                }
                view = Build(layout, root);
            }
            if (root == null || !attachToRoot) return view;
            root.AddView(view);
            return root;
        }

        private View Build(XElement element, ViewGroup parent)
        {
            var attrs = new XmlAttributeSet(element.Attributes().Where(a => !a.IsNamespaceDeclaration)
                .Select(a => ((a.Name.Namespace == AndroidNs ? "android:" : a.Name.Namespace == XNamespace.None ? "" : "app:") + a.Name.LocalName, a.Value)).ToList());
            string tag = element.Name.LocalName;
            View view;
            if (tag == "include")
            {
                view = Inflate(context.Resources.Identifier((string)element.Attribute("layout")), parent, false);
                if (attrs["android:id"] != null) view.Id = context.Resources.Identifier(attrs["android:id"]);
                if (attrs["android:visibility"] != null) view.Inflated(attrs, context.Resources);
                return view;
            }
            if (tag == "view") tag = (string)element.Attribute("class");
            var type = Resolve(tag);
            // An unknown tag gives a plain View or ViewGroup here; Android throws
            // InflateException.
            if (type == null)
                view = element.HasElements ? new ViewGroup(context) : new View(context);
            else if (type.Assembly == typeof(View).Assembly)
                view = (View)Activator.CreateInstance(type, context);
            else
                view = (View)Activator.CreateInstance(type, context, attrs);
            view.Inflated(attrs, context.Resources);
            // As on Android, a view gets layout parameters from the group it is inflated into.
            if (parent != null)
                view.LayoutParameters = parent is LinearLayout
                    ? new LinearLayout.LayoutParams(Size(attrs["android:layout_width"]), Size(attrs["android:layout_height"]))
                    : new ViewGroup.LayoutParams(Size(attrs["android:layout_width"]), Size(attrs["android:layout_height"]));
            if (view is ViewGroup group)
                foreach (var child in element.Elements()) group.AddView(Build(child, group));
            return view;
        }

        /// <summary>A layout size in pixels: match_parent -1, wrap_content -2, or dp, sp, px.</summary>
        private int Size(string value)
        {
            if (value == null || value == "wrap_content") return ViewGroup.LayoutParams.WrapContent;
            if (value == "match_parent" || value == "fill_parent") return ViewGroup.LayoutParams.MatchParent;
            string number = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
            float n = float.Parse(number, System.Globalization.CultureInfo.InvariantCulture);
            return (int)Math.Round(value.EndsWith("px") ? n : n * context.Resources.DisplayMetrics.Density);
        }

        /// <summary>A framework view class (Android.Widget, Android.Views) or, for a dotted name, the app's own view class.</summary>
        private static Type Resolve(string tag)
        {
            lock (types)
            {
                if (types.TryGetValue(tag, out var type)) return type;
                var own = typeof(View).Assembly;
                if (!tag.Contains('.'))
                    type = own.GetType("Android.Widget." + tag) ?? own.GetType("Android.Views." + tag);
                else
                    type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(tag)).FirstOrDefault(t => t != null)
                        ?? throw new InflateException("Binary XML: Error inflating class " + tag);
                if (type != null && (!typeof(View).IsAssignableFrom(type) || type.IsAbstract)) type = null;
                return types[tag] = type;
            }
        }
    }

    public class InflateException : Exception
    {
        public InflateException(string message) : base(message) { }
    }
}
