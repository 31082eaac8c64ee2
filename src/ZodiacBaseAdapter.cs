using Android.App;
using AC = Android;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Webkit;
using Android.Graphics.Drawables;
using Java.Nio.Channels;
using Java.Nio;
using Java.Interop;
using Java.Lang;
using Android.Provider;
using Android.Database;
using Android.Net;
using Android.Util;
using Android.Locations;
using Android.Net.Wifi;
using Android.Net.Wifi.P2p;
using Android.Telephony;
using Android.Media;
using Android.Hardware;
using Android.Bluetooth;
using Android.Support.V4.Widget;
using V4A = Android.Support.V4.App;
using Android.Support.V4.App;
using Android.Text;
using Android.Text.Method;
using Java.Lang.Reflect;
using Java.IO;
using System.Diagnostics;
using Java.Text;
using Java.Util;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Base for adapters with one row per sign; Count and the indexer both read Zodiac.zodiacs, so
    /// subclasses must index that same list in GetView.
    /// </summary>
    public class ZodiacBaseAdapter : BaseAdapter<Zodiac>
    {
        protected Activity act;
        public override long GetItemId(int position)
        {
            return position;
        }

        public override Zodiac this[int position]
        {
            get { return Zodiac.zodiacs[position]; }
        }

        public override int Count
        {
            get { return Zodiac.zodiacs.Count; }
        }

        /// <summary>
        /// Returns convertView as it is, which can be null; every subclass shown overrides it.
        /// </summary>
        public override AC.Views.View GetView(int position, AC.Views.View convertView, AC.Views.ViewGroup parent)
        {
            return convertView;
        }
    }
}
