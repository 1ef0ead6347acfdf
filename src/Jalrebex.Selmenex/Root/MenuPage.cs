/*
 * The master pane, which holds the menu list in a stack layout with no spacing. When a
 * ThirdPartyConfirmation view sends "Update Hub", the page refreshes the menu, but only once the
 * profile has an email address.
 */
using System;
using Jalrebex.Selmenex.View;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace Jalrebex.Selmenex.Root
{
    public class MenuPage : ContentPage
    {
        public ListView Menu { get; set; }

        public MenuPage()
        {
            FlowDirection = Device.FlowDirection;
            IconImageSource = "appbar_menu.png";
            Title = "menu";
            BackgroundColor = Color.FromHex("#eeeeee");
            Menu = new MenuListView();

            var layout = new StackLayout { Spacing = 0, Padding = 0, VerticalOptions = LayoutOptions.FillAndExpand };
            layout.Children.Add(Menu);
            Content = layout;

            MessagingCenter.Subscribe<ThirdPartyConfirmation>(this, "Update Hub", sender =>
            {
                Refresh();
            });
        }

        private void Refresh()
        {
            // Without an email address, the menu keeps its current entries.
            if(!string.IsNullOrEmpty(App.Profile.EmailAddress))
            {
                ((MenuListView)Menu).RefreshData();
            }
        }
    }
}
