/*
 * Code-behind for a profile page: it builds a ProfileViewModel around the page itself and runs its
 * Configure on every appearance. On leaving, it asks the view model whether the language changed
 * and, if so, sets it back.
 */
using Jalrebex.Selmenex.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Profile : ContentPage
    {
        /// <summary>
        /// The cast runs on every access, so this is null if BindingContext ever holds another
        /// type.
        /// </summary>
        ProfileViewModel _viewModel => BindingContext as ProfileViewModel;

        public Profile()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new ProfileViewModel(this);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await _viewModel.Configure();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Picking a language switches the culture at once; leaving without saving puts it back.
            if (_viewModel.HasLanguageChanged())
            {
                _viewModel.SetOriginalLanguage();
            }
        }
    }
}
