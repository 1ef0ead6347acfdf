/*
 * Backs the safety exchange detail page. The constructor creates the view model, fills in
 * placeholder texts and subscribes page handlers to the view model's events, so the view model
 * asks for alerts, navigation and popups by raising them. Tapping a tile hands the tile's tap
 * parameter to the view model's OnDisplayPopup. The behaviour handler opens a popup, waits for it
 * to close and passes the chosen values back through UpdateSelected. The save and image-attach
 * paths both await Save before they navigate. New close call and best practice pages get the
 * parent's GUID, date, time, division, project and location.
 */
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.View.Popups;
using Jalrebex.Selmenex.ViewModel.Popups;
using Jalrebex.Selmenex.ViewModel.SafetyExchanges;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ContentPage = Xamarin.Forms.ContentPage;

namespace Jalrebex.Selmenex.View.SafetyExchanges
{
    public partial class SafetyExchangeDetail
    {
        private readonly IPopupNavigation _popupNavigation;

        /// <summary>
        /// This reads BindingContext on every access and is null if BindingContext holds another
        /// type, so every handler depends on the assignment made in the constructor.
        /// </summary>
        private SafetyExchangeDetailViewModel _viewModel => BindingContext as SafetyExchangeDetailViewModel;

        public static SafetyExchangeDetail Create()
        {
            return new SafetyExchangeDetail();
        }
        public SafetyExchangeDetail()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            // This must run before the lines below, because they reach the view model through
            // BindingContext.
            BindingContext = new SafetyExchangeDetailViewModel();
            _viewModel.SelectedItemsSafe = AppResources.TxtPleaseSelect;
            _viewModel.SelectedItemsUnSafe = AppResources.TxtPleaseSelect;
            _viewModel.TxtSelectedBehaviours = AppResources.TxtSelectedBehaviours;
            _viewModel.ChildFunctionalAreaHandler += OnFunctionalAreaCreate;
            _viewModel.InconsistentDateTimeHandler += OnInconsistentDateTimeHandler;
            _viewModel.InvalidFormHandler += OnInvalidFormHandler;
            _viewModel.SaveHandler += OnSaveHandler;
            _viewModel.BehaviourDisplayHandler += OnBehaviourDisplay;
            _viewModel.ImageAttachHandler += OnImageAttachHandler;

            // Kept for OnBehaviourDisplay, which pushes the behaviour popup and then pops all
            // popups.
            _popupNavigation = PopupNavigation.Instance;

            // An empty title takes the text off the back button of pages pushed on top of this
            // one.
            NavigationPage.SetBackButtonTitle(this, "");
        }
        private void PckDivision_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // A change of division rebuilds the project choices.
            _viewModel.SetUpProjects();
        }

        private static async void OnInconsistentDateTimeHandler(object sender, EventArgs e)
        {
            await App.UserDialogs.AlertAsync(AppResources.TxtDateTimeInFuture, AppResources.TxtSystemInformation,
                AppResources.TxtOk);
        }

        private static async void OnInvalidFormHandler(object sender, EventArgs e)
        {
            await App.UserDialogs.AlertAsync(
                AppResources.TxtMandatory, AppResources.TxtSystemMessage, AppResources.TxtOk);
        }

        private async void OnSaveHandler(object sender, EventArgs e)
        {
            // The alert is awaited first, so saving and popping the page happen only after the
            // user dismisses it.
            await App.UserDialogs.AlertAsync(AppResources.TxtSyncOutstandingCcAndBp,
                AppResources.TxtSystemMessage, AppResources.TxtOk);

            await _viewModel.Save();
            await Navigation.PopAsync();
        }

        private async void OnFunctionalAreaCreate(object sender, ParentEventArgs e)
        {
            // Only "closecall" and "bestpractice" give a page; any other area name throws before
            // anything is pushed.
            ContentPage newPage = e.FunctionalArea switch
            {
                "closecall" => CreateCloseCallPage(e),
                "bestpractice" => CreateBestPracticePage(e),
                _ => throw new NotSupportedException(e.FunctionalArea)
            };
            await Navigation.PushAsync(newPage);
        }
        //Pop up to select behaviours
        private async void OnBehaviourDisplay(object sender, IdentityEventArgs e)
        {
            BehaviourHeaderPopup page = new BehaviourHeaderPopup();
            var pageViewModel = page.BindingContext as BehaviourHeaderPopupViewModel;
            // The identity filters both headers and types, and is later converted with
            // Convert.ToInt32, so it must be numeric text, for example "3" becomes 3.
            pageViewModel.SelectedBehaviours = _viewModel.FilterSafetyBehaviourHeaders(e.Identity).ToList();
            pageViewModel.Comments = _viewModel.FilterSafetyBehaviourTypes(e.Identity).Comments;

            await _popupNavigation.PushAsync(page);
            // Waits until the popup's view model completes this task, then removes every popup on
            // the stack.
            await pageViewModel.PageClosedTask;
            await _popupNavigation.PopAllAsync();

            // Task had been completed, the popup was closed
            if (pageViewModel.PageClosedTask.IsCompleted)
            {
                // Sends the chosen options and edited comments back under the behaviour's numeric
                // identity.
                await _viewModel.UpdateSelected
                (
                    pageViewModel.SafetyBehaviourOptions,
                    pageViewModel.Comments,
                    Convert.ToInt32(e.Identity)
                );
            }
        }
        //Create Best Practice page
        private static ContentPage CreateBestPracticePage(ParentEventArgs e)
        {
            BestPractice.BestPracticeDetail page = new BestPractice.BestPracticeDetail();
            var viewModel = page.BindingContext as ViewModel.BestPractice.BestPracticeDetailViewModel;
            // The new record takes the parent's GUID and event details, so it is linked to the
            // safety exchange.
            viewModel.BestPractice = new Domain.Sqlite.BestPractice
            {
                ParentGuid = e.ParentGuid,
                EventDate = e.EventDate,
                Division = e.Division,
                Project = e.Project,
                Location = e.Location,
                EventTime = e.EventTime,
            };
            return page;
        }
        //Create CloseCall page
        private static ContentPage CreateCloseCallPage(ParentEventArgs e)
        {
            CloseCalls.CloseCallDetail page = new CloseCalls.CloseCallDetail();
            var viewModel = page.BindingContext as ViewModel.CloseCalls.CloseCallViewModel;
            viewModel.CloseCall = new Domain.Sqlite.CloseCall
            {
                ParentGuid = e.ParentGuid,
                EventDate = e.EventDate,
                Division = e.Division,
                Project = e.Project,
                Location = e.Location,
                EventTime = e.EventTime,
            };
            return page;
        }

        /// <summary>
        /// Runs every time the page appears, including when returning from child pages.
        /// </summary>
        protected override async void OnAppearing()
        {
            await _viewModel.Initialize();
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // Stays "1" if the tile has no gesture recognizers; with several, the last one's
            // parameter wins.
            var param = "1";
            foreach (var item in ((Xamarin.Forms.PancakeView.PancakeView)sender).GestureRecognizers)
            {
                // Expects the sender to be a PancakeView whose recognizers are all
                // TapGestureRecognizers with a non-null CommandParameter.
                param = ((TapGestureRecognizer)item).CommandParameter.ToString();
            }
            _viewModel.OnDisplayPopup(param);           
        }

        private async void OnImageAttachHandler(object sender, EventArgs e)
        {
            // Saving first means the exchange handed to the image list has been stored.
            await _viewModel.Save();
            SafetyExchangeImageList page = new SafetyExchangeImageList();
            var viewModel = page.BindingContext as SafetyExchangeImageListViewModel;
            viewModel.ParentSafetyExchange = _viewModel.SafetyExchange;
            await Navigation.PushAsync(page);
        }
    }
}
