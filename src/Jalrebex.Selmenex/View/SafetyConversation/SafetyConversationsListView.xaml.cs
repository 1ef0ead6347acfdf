/*
 * Lists safety conversations through a view model created with this page's Navigation,
 * repopulating the list on every appearance and, on Android, whenever an SCSyncControl sends
 * "Update List". A tapped item is handed to the view model for editing, and the hardware back
 * button is swallowed.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Jalrebex.Selmenex.Helpers;
using Jalrebex.Selmenex.ViewModel.SafetyConversations;
using Jalrebex.Selmenex.Domain.Sqlite;

namespace Jalrebex.Selmenex.View.SafetyConversation
{
	public partial class SafetyConversationsListView : ContentPage
	{
        SafetyConversationsListViewModel _viewModel => BindingContext as SafetyConversationsListViewModel;
        public SafetyConversationsListView ()
		{
			InitializeComponent ();
			FlowDirection = Device.FlowDirection;
			BindingContext = new SafetyConversationsListViewModel(Navigation);

            if(Device.RuntimePlatform == "Android")
            {
                // The generic type limits this to messages whose sender is an SCSyncControl.
                MessagingCenter.Subscribe<Jalrebex.Selmenex.View.Feedback.SCSyncControl>(this, "Update List", (sender) =>
                {
                    Refresh();
                });
            }
            NavigationPage.SetBackButtonTitle(this, "");//pour supprimer le backButton de la toolbar (retour fleche)
        }

        void OnItemSelected(object sender, ItemTappedEventArgs itemTappedEventArgs)
        {
            // The cast throws if the tapped item is not a SafetyConversation.
            Jalrebex.Selmenex.Domain.Sqlite.SafetyConversation sc = (Jalrebex.Selmenex.Domain.Sqlite.SafetyConversation)itemTappedEventArgs.Item;
            _viewModel.EditMySafetyConversation(sc);
        }

        protected  override void OnAppearing()
        {
            _viewModel.PopulateList();
        }

        private async void Refresh()
        {
            _viewModel.PopulateList();


        }
        protected override bool OnBackButtonPressed()
        {
            // True marks the back press as handled, so the page is not popped.
            return true;
        }
    }
}
