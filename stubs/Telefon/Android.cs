// Stand-in for the Android platform (Mono.Android): only the members the head calls. There is no
// Android workload or phone on this machine; Ekran.Baslat starts the launcher activity as Android
// does.
using System;

namespace Android.Content
{
    public class Context
    {
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Activity : Android.Content.Context
    {
        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        internal void Olustur(Android.OS.Bundle savedInstanceState) => OnCreate(savedInstanceState);
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        // Android rewrites the ids of library resources here; the head's ids are already final.
        public static void UpdateIdValues()
        {
        }
    }
}
