// Stand-in placeholders (Mono.Android): the app imports these Java namespaces but uses no type
// from them; C# needs each imported namespace to exist.
namespace Java.Interop { internal class Placeholder { } }
namespace Java.Lang.Reflect { internal class Placeholder { } }
namespace Java.Net { internal class Placeholder { } }
namespace Java.Nio { internal class Placeholder { } }
namespace Java.Nio.Channels { internal class Placeholder { } }
namespace Java.Text { internal class Placeholder { } }
