/*
 * Code-behind for a list page that makes its own LifeSavingRulesListViewModel as binding context
 * and calls Configure on it each time the page appears; it also shows an alert for a context
 * action and keeps the back button from leaving.
 */
using Jalrebex.Selmenex.ViewModel.LifeSavingRules;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Jalrebex.Selmenex.ViewModel;
using System.Collections.Generic;
using Jalrebex.Selmenex.Dto;
using Jalrebex.Selmenex;
using Jalrebex.Selmenex.View.Popups;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace Jalrebex.Selmenex.View.LifeSavingRules
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LifeSavingRulesListView : ContentPage
    {
        /// <summary>
        /// Read from BindingContext on each access, so it is null if the context is set to another
        /// type.
        /// </summary>
        LifeSavingRulesListViewModel _viewModel => BindingContext as LifeSavingRulesListViewModel;

        public LifeSavingRulesListView()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;

            BindingContext = new LifeSavingRulesListViewModel();
        }

        public void OnItemSelected(object sender, ItemTappedEventArgs e)
        {
            if (!(e.Item is KeyValuePair<string, List<SafetyPromiseDto>> item))
                return;
        }

        public void OnMore(object sender, EventArgs e)
        {
            var item = ((MenuItem)sender);
            DisplayAlert("More Context Action", item.CommandParameter + " more context action", "OK");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, including returns to the page.
            _viewModel.Configure();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the page stays.
            return true;
        }
    }
}
