/*
 * Code-behind for the intro carousel. It mirrors the flow direction, fills the carousel with a
 * fixed set of titled icons, and moves on when Continue is tapped.
 */
using System;
using Jalrebex.Selmenex.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View
{
    /// <summary>
    /// First-run introduction: one slide per feature, then the pre-profile check.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IntroCarouselView : ContentPage
    {
        public IntroCarouselView()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            // Six slides in fixed order, each a Root.MenuItem with a localized title and an icon
            // file name; the first uses the app icon.
            cvIntro.ItemsSource = new[]
            {
                new Root.MenuItem { Title = AppResources.LblCallActionReportLearn, IconSource = "Icon.png" },
                new Root.MenuItem { Title = AppResources.TxtCloseCalls, IconSource = "menuicon_cc.png" },
                new Root.MenuItem { Title = AppResources.TxtBestPractices, IconSource = "menuicon_bp.png" },
                new Root.MenuItem { Title = AppResources.TxtSafetyInspections, IconSource = "menuicon_si.png" },
                new Root.MenuItem { Title = AppResources.TxtVehicleInspections, IconSource = "menuicon_vi.png" },
                new Root.MenuItem { Title = AppResources.TxtLifeSavingRules, IconSource = "menuicon_lsr.png" },
            };
        }

        private async void BtnContinue_OnClicked(object sender, EventArgs e)
        {
            // PushAsync keeps this page on the stack beneath PreProfileCheck, so going back
            // returns here.
            await Navigation.PushAsync(new PreProfileCheck());
        }
    }
}
