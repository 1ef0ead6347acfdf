/*
 * Lets the user choose which question groups of an inspection to fill in. On each appearance it
 * loads the groups and the inspection's already chosen groups into its view model, then builds one
 * row per group: a label beside a switch. On continue it deletes the answers of groups switched
 * off and opens the questions page for the groups left on. Each switch's StyleId carries its group
 * id from the build step to the continue step.
 */
using System;
using System.Linq;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.SafetyInspections
{
    /// <summary>
    /// Question groups for the inspection set as BindingContext by the caller; one switch per group, its StyleId the group id.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SafetyInspectionHeader : ContentPage
    {
        private readonly SafetyInspectionsHeaderListViewModel _viewModel;

        public SafetyInspectionHeader()
        {
            InitializeComponent();
            FlowDirection = Device.FlowDirection;
            _viewModel = new SafetyInspectionsHeaderListViewModel();
            NavigationPage.SetBackButtonTitle(this, "");
        }

        protected override async void OnAppearing()
        {
            // BindingContext must already be a SafetyInspection; the cast throws otherwise.
            var si = (SafetyInspection)BindingContext;
            await _viewModel.Configure(si.SafetyInspectionId);
            await _viewModel.GetAllSafetyInspectionHeaders(si.SafetyInspectionId);

            // Rows are rebuilt on every appearance, so clearing first stops a return from the
            // questions page from doubling them.
            spHeaders.Children.Clear();
            foreach (var header in _viewModel.SIHeaders)
            {
                var row = new StackLayout { Orientation = StackOrientation.Horizontal };
                row.Children.Add(new Label { Text = header.Description, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand });
                // header.Identity must parse as an integer. A switch starts on when the inspection
                // already lists that group id.
                row.Children.Add(new Switch { StyleId = header.Identity, IsToggled = _viewModel.SafetyInspectionHeaders.Contains(int.Parse(header.Identity)) });
                spHeaders.Children.Add(row);
            }
        }

        /// <summary>
        /// Answers of groups switched off are deleted before the questions of the chosen groups open.
        /// </summary>
        private async void BtnContinue_OnClicked(object sender, EventArgs e)
        {
            // For example, switches 3 and 7 on and 5 off give ids [3, 7]: answers whose HeaderId
            // is 5 are removed, and the questions page receives "3,7".
            var ids = spHeaders.Children.OfType<StackLayout>().SelectMany(r => r.Children.OfType<Switch>()).Where(s => s.IsToggled).Select(s => int.Parse(s.StyleId)).ToList();
            if (ids.Count == 0)
            {
                await DisplayAlert(AppResources.TxtSystemInformation, AppResources.TxtPleaseSelect, AppResources.TxtOk);
                return;
            }

            await _viewModel.RemoveAnswers(_viewModel.SafetyInspectionAnswers.Where(a => !ids.Contains(a.HeaderId)).ToList());

            var si = (SafetyInspection)BindingContext;
            var page = new SafetyInspectionQuestions(string.Join(",", ids)) { BindingContext = si };
            await Navigation.PushAsync(page);
            // SetPage is awaited only after the push has completed.
            await page.SetPage(si);
        }
    }
}
