// Stand-in for Android.Util (Mono.Android): the screen's size and the attributes of a layout element.
using System.Collections.Generic;

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; internal set; }
        public int HeightPixels { get; internal set; }
        public float Density { get; internal set; }
    }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

    public interface IAttributeSet
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
    }

    /// <summary>The attributes of one layout element, as written (android: prefix kept).</summary>
    internal class XmlAttributeSet : IAttributeSet
    {
        private readonly List<(string Name, string Value)> attributes;
        internal XmlAttributeSet(List<(string, string)> attributes) { this.attributes = attributes; }
        public int AttributeCount => attributes.Count;
        public string GetAttributeName(int index) { return attributes[index].Name; }
        public string GetAttributeValue(int index) { return attributes[index].Value; }
        internal string this[string name] => attributes.Find(a => a.Name == name).Value;
    }
}
