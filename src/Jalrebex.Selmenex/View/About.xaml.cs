/*
 * Code-behind for the about page. It mirrors the device flow direction and fills the version label
 * with the localized caption, the app version and the build in parentheses.
 */
using Jalrebex.Selmenex.Resx;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class About : ContentPage
    {
        public About()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            // Same "version(build)" form as the dashboard shows.
            LblAppVersion.Text = AppResources.TxtAppVersion + ": " + AppInfo.VersionString + "(" + AppInfo.BuildString + ")";
        }
    }
}
