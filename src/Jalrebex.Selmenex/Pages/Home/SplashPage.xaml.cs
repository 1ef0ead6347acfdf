/*
 * Splash page whose click handler broadcasts a "SplashShown" message through MessagingCenter, sent
 * with this page as sender.
 */
using System;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.Pages.Home
{
    public partial class SplashPage : ContentPage
    {
        public SplashPage()
        {
            InitializeComponent();
        }

        void OnLoginClicked(object sender, EventArgs args)
        {
            // Only subscribers registered for SplashPage senders and this exact message name
            // receive it.
            MessagingCenter.Send(this, "SplashShown");
        }
    }
}
