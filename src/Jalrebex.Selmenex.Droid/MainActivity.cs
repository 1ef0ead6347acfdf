/*
 * Starts the Android app: it sets up the popup, Forms, Essentials, image, carousel and dialog
 * libraries, starts App Center analytics and crash reporting, and loads the shared Forms App. The
 * activity publishes itself through the static Instance. Activity results first go to the MSAL
 * continuation helper and then to a one-shot callback. That callback must be registered with
 * ConfigureActivityResultCallback before the other activity is launched. Permission results are
 * forwarded to Xamarin.Essentials.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.Identity.Client;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Plugin.CurrentActivity;
using Xamarin.CommunityToolkit;
using FFImageLoading.Forms.Platform;
using CarouselView.FormsPlugin.Droid;


namespace Jalrebex.Selmenex.Droid
{
    /// <summary>
    /// Locked to portrait, and screen-size and orientation changes are handled in place, so the
    /// activity is not recreated and Instance stays valid.
    /// </summary>
    [Activity(Label = "SELMENEX", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : FormsApplicationActivity
    {
        /// <summary>
        /// Null until the first OnCreate has run, and replaced by each later OnCreate.
        /// </summary>
        internal static MainActivity Instance { get; private set; }

        /// <summary>
        /// Holds at most one pending callback; registering again overwrites the earlier one.
        /// </summary>
        private Action<int, Result, Intent> _activityResultCallback;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Instance = this;

            PreventLinkerFromStrippingCommonLocalizationReferences();

            Rg.Plugins.Popup.Popup.Init(this);
            Xamarin.Forms.Forms.Init(this, bundle);
            Xamarin.Essentials.Platform.Init(this, bundle);
            CachedImageRenderer.Init(false);
            CarouselViewRenderer.Init();

            Acr.UserDialogs.UserDialogs.Init(this);

            CrossCurrentActivity.Current.Init(this, bundle);

            CrossCurrentActivity.Current.Activity = this;

            AppCenter.Start("APPCENTER_APP_SECRET",
                typeof(Analytics), typeof(Crashes));

            // Forms.Init must run before this, since the App constructor builds Forms pages.
            LoadApplication(new App());

            App.ParentWindow = this;

            // A transparent drawable stands in for the action bar icon, so no icon is visible.
            ActionBar.SetIcon(new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.Transparent));
        }

        public void ConfigureActivityResultCallback(Action<int, Result, Intent> callback)
        {
            if (callback is null) throw new ArgumentNullException(nameof(callback));

            _activityResultCallback = callback;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Every result is offered to MSAL, whatever its request code, so sign-in flows can
            // resume.
            AuthenticationContinuationHelper.SetAuthenticationContinuationEventArgs(requestCode, resultCode, data);

            if (_activityResultCallback != null)
            {
                // The callback gets every request code and must filter for itself.
                _activityResultCallback(requestCode, resultCode, data);
                // Cleared after one use, so a later result is not delivered unless a new callback
                // is registered.
                _activityResultCallback = null;
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        private void PreventLinkerFromStrippingCommonLocalizationReferences()
        {
            // Prevent the linker from stripping localization data.
            #pragma warning disable CA1416 // Validate platform compatibility
            #pragma warning disable CA1806 // Do not ignore method results
            new System.Globalization.GregorianCalendar();
            new System.Globalization.HijriCalendar();
            new System.Globalization.UmAlQuraCalendar();
            #pragma warning restore CA1806 // Do not ignore method results
            #pragma warning restore CA1416 // Validate platform compatibility
        }
    }
}
