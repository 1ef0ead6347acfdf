// Stand-in for Xamarin.Forms.Platform.Android's FormsApplicationActivity: the activity that hosts a
// Xamarin.Forms application; LoadApplication hands the app to the text screen, which renders it.
using Android.App;
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsApplicationActivity : Activity
    {
        Application _application;
        bool _started;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected void LoadApplication(Application application)
        {
            _application = application;
            Application.SetCurrentApplication(application);
            TextScreen.Application = application;
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!_started && _application != null)
            {
                _started = true;
                _application.SendStart();
            }
        }
    }
}
