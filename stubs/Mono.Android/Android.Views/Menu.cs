// Stand-in for Android's options menu (Mono.Android): IMenu, IMenuItem and MenuInflater, which reads
// the app's menu files (Resources/menu/NAME.xml in the output).
using System.Collections.Generic;
using System.Xml.Linq;
using Android.Content;

namespace Android.Views
{
    public interface IMenuItem
    {
        int ItemId { get; }
    }

    public interface IMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
    }

    public class Menu : Java.Lang.Object, IMenu
    {
        public List<Item> Items { get; } = new List<Item>();

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new Item(itemId, title);
            Items.Add(item);
            return item;
        }

        internal void Clear() { Items.Clear(); }

        public class Item : Java.Lang.Object, IMenuItem
        {
            internal Item(int itemId, string title) { ItemId = itemId; Title = title; }
            public int ItemId { get; }
            public string Title { get; }
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private readonly Context context;

        internal MenuInflater(Context context) { this.context = context; }

        public void Inflate(int menuRes, IMenu menu)
        {
            var res = context.Resources;
            foreach (var item in XDocument.Load(res.File_(menuRes)).Root.Descendants("item"))
            {
                // Hidden items are left out here; Android adds them to the menu as invisible
                // items.
                if ((string)item.Attribute(AndroidNs + "visible") == "false") continue;
                menu.Add(0, res.Identifier((string)item.Attribute(AndroidNs + "id") ?? ""), 0, res.Text((string)item.Attribute(AndroidNs + "title")));
            }
        }
    }
}
