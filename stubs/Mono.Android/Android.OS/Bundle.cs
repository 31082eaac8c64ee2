// Stand-in for Android.OS.Bundle (Mono.Android).
namespace Android.OS
{
    public class Bundle
    {
    }
}
