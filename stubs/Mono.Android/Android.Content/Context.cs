// Stand-in for Android.Content.Context (Mono.Android): only the members the app calls.
using System;
using Android.App;

namespace Android.Content
{
    public class Context
    {
        public void StartActivity(Type type)
        {
            ActivityThread.Current.Start(type);
        }
    }
}
