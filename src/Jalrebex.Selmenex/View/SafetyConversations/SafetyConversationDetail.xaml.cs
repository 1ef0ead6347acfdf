/*
 * Code-behind for a safety conversation detail page. It binds a SafetyConversationDetailViewModel
 * built on the page's Navigation and calls its Initialize on every appearance. A division change
 * makes the view model rebuild its projects, and a conversation type change calls
 * ConvoType_Selected.
 */
using System;
using Jalrebex.Selmenex.ViewModel.SafetyConversations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.SafetyConversations
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SafetyConversationDetail : ContentPage
    {
        SafetyConversationDetailViewModel _viewModel => BindingContext as SafetyConversationDetailViewModel;

        public SafetyConversationDetail()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new SafetyConversationDetailViewModel(Navigation);
            NavigationPage.SetBackButtonTitle(this, "");
        }

        protected override void OnAppearing()
        {
            _viewModel.Initialize();
        }

        private void PckDivision_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            _viewModel.SetUpProjects();
        }

        /// <summary>
        /// Runs on every index change and passes no index, so the view model must read the choice
        /// from its own bound state.
        /// </summary>
        private void PckConvoType_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            _viewModel.ConvoType_Selected();
        }
    }
}
