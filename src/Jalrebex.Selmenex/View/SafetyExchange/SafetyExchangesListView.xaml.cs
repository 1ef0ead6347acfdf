/*
 * Shows the safety exchange list bound to a SafetyExchangesListViewModel and turns that view
 * model's events into navigation. A new-item event opens an empty detail page. A sync event asks
 * for confirmation, records an analytics event and opens the sync page modally. The list is
 * reloaded each time the page appears and, on Android, whenever the sync page sends an "Update
 * List" message.
 */
using Jalrebex.Selmenex.AppCentreAnalytics;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.View.Feedback;
using Jalrebex.Selmenex.View.SafetyExchanges;
using Jalrebex.Selmenex.ViewModel.SafetyExchanges;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.SafetyExchange
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SafetyExchangesListView : ContentPage
    {
        /// <summary>
        /// Created with the page and set as its BindingContext, so the list data and both event
        /// subscriptions share the page's lifetime.
        /// </summary>
        private readonly SafetyExchangesListViewModel _viewModel = new SafetyExchangesListViewModel();

        public SafetyExchangesListView()
        {
            InitializeComponent();
            FlowDirection = Device.FlowDirection;
            _viewModel.NewEventHandler += OnItemNew;
            _viewModel.SyncEventHandler += OnSync;
            BindingContext = _viewModel;

            // Only way I could find to refresh the list without reloading the page
            if (Device.RuntimePlatform == Device.Android)
            {
                // A message sent by an SESyncControl under this key reloads the list through
                // Refresh, which calls the same population method as OnAppearing.
                MessagingCenter.Subscribe<SESyncControl>(this, "Update List", (sender) =>
                {
                    Refresh();
                });
            }

            // An empty back-button title is set for pages pushed on top of this one.
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
        }

        private async void OnItemSelected(object sender, ItemTappedEventArgs itemTappedEventArgs)
        {
            // The tapped row's item is the bound SafetyExchange. It is handed to the detail page's
            // view model so the detail shows that record.
            var item = (Domain.Sqlite.SafetyExchange)itemTappedEventArgs.Item;
            var sd = SafetyExchangeDetail.Create();
            (sd.BindingContext as SafetyExchangeDetailViewModel).SafetyExchange = item;
            await Navigation.PushAsync(sd);
        }

        /// <summary>
        /// New item requested
        /// </summary>
        private async void OnItemNew(object sender, IdentityEventArgs e)
        {
            await Navigation.PushAsync(SafetyExchangeDetail.Create());
        }

        private async void OnSync(object sender, EventArgs e)
        {
            // Choosing No returns before any tracking or navigation happens.
            if (!await App.UserDialogs.ConfirmAsync(AppResources.TxtReadyToSubmit,AppResources.TxtConfirmation,AppResources.TxtYes,AppResources.TxtNo))
                return;

            AppCentreAnalytics.Events.Track(EventNameHelper.SafetyExchangeSyncClicked);

            // The sync page is wrapped in its own NavigationPage and shown modally over this one.
            await Navigation.PushModalAsync(new NavigationPage(new SESyncControl()));
        }

        protected override async void OnAppearing()
        {
            await _viewModel.PopulateSafetyExchangeList();
        }
        
        private async void Refresh()
        {
            await _viewModel.PopulateSafetyExchangeList();
        }

        /// <summary>
        /// Returning true consumes the hardware back press, so the page stays where it is.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Disable going back to Dahsboard
            return true;
        }
    }
}
