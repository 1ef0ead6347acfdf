// Stand-in for the Android device: the host's part of starting the app. It gives the app its documents
// folder, as a device has it, creates MainActivity as Android does, and runs the text screen.
using System;
using Android.App;
using Jalrebex.Selmenex.Droid;
using Xamarin.Forms.Platform.Android;

namespace AndroidHost
{
    public static class Program
    {
        public static void Main()
        {
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create);
            Activity.Create<MainActivity>();
            TextScreen.Run();
        }
    }
}
