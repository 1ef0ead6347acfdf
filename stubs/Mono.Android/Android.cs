// Stand-in for Mono.Android (the Android API): only the types the Android head (MainActivity) uses.
// Activity.Create is the host's part of Android: it makes the activity and runs its lifecycle calls.
using System;

namespace Android.Content
{
    /// <summary>
    /// Lifecycle bases here are empty, so an override that skips the base call still runs, where
    /// Android throws SuperNotCalledException.
    /// </summary>
    public class Context
    {
    }

    public class Intent
    {
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }

    public enum ScreenOrientation
    {
        Portrait = 1
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public static Color Transparent => new Color();
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Android.Graphics.Color color)
        {
            Color = color;
        }

        public Android.Graphics.Color Color { get; }
    }
}

// MainActivity imports these two namespaces without using them; a namespace needs a type to exist.
namespace Android.Views
{
    public class View
    {
    }
}

namespace Android.Widget
{
    public class Toast
    {
    }
}

namespace Android.App
{
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;
    using Android.Runtime;

    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class ActionBar
    {
        public Android.Graphics.Drawables.Drawable Icon { get; private set; }

        public void SetIcon(Android.Graphics.Drawables.Drawable icon)
        {
            Icon = icon;
        }
    }

    public class Activity : Context
    {
        /// <summary>
        /// Never null here; on Android ActionBar is null when the activity's theme has no action
        /// bar.
        /// </summary>
        public ActionBar ActionBar { get; } = new ActionBar();

        public static T Create<T>(Bundle savedInstanceState = null) where T : Activity, new()
        {
            var activity = new T();
            activity.OnCreate(savedInstanceState);
            activity.OnStart();
            activity.OnResume();
            return activity;
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }
    }
}
