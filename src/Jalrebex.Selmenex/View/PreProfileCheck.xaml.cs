using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View
{
    /// <summary>
    /// First step of setting up a profile: an employee goes to the profile page, a contractor to the
    /// third-party request.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreProfileCheck : ContentPage
    {
        public PreProfileCheck()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
        }

        private async void BtnEmployee_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Profile());
        }

        private async void BtnThirdParty_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ThirdPartyRequest());
        }
    }
}
