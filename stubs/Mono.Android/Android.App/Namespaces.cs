// Stand-in placeholders (Mono.Android): the app imports these Android namespaces but uses no type
// from them; C# needs each imported namespace to exist.
namespace Android.Animation { internal class Placeholder { } }
namespace Android.Annotation { internal class Placeholder { } }
namespace Android.Bluetooth { internal class Placeholder { } }
namespace Android.Hardware { internal class Placeholder { } }
namespace Android.Locations { internal class Placeholder { } }
namespace Android.Net.Wifi { internal class Placeholder { } }
namespace Android.Net.Wifi.P2p { internal class Placeholder { } }
namespace Android.Preferences { internal class Placeholder { } }
namespace Android.Support.Design.Widget { internal class Placeholder { } }
namespace Android.Support.V13.App { internal class Placeholder { } }
namespace Android.Support.V4.Content { internal class Placeholder { } }
namespace Android.Support.V4.View { internal class Placeholder { } }
namespace Android.Support.V4.Widget { internal class Placeholder { } }
namespace Android.Telephony { internal class Placeholder { } }
namespace Android.Text.Method { internal class Placeholder { } }
namespace Android.Views.Animations { internal class Placeholder { } }
namespace Android.Webkit { internal class Placeholder { } }
namespace Android.Runtime
{
    /// <summary>Marks a parameter whose int value Xamarin maps to an enum; nothing to do here.</summary>
    [System.AttributeUsage(System.AttributeTargets.All)]
    public sealed class GeneratedEnumAttribute : System.Attribute { }
}
