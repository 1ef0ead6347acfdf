using Jalrebex.Selmenex.ViewModel.Feedback;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.Feedback
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SISyncControl : ContentPage
    {
        SISyncControlViewModel _viewModel => BindingContext as SISyncControlViewModel;
        bool _started;

        public SISyncControl()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new SISyncControlViewModel();
            // The lists reload on this message (Android only), so uploaded records leave them.
            _viewModel.ProcessResult += (sender, args) => MessagingCenter.Send(this, "Update List");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Start runs the upload, so it must not run again when the page reappears.
            if (_started)
            {
                return;
            }
            _started = true;
            _viewModel.Start();
        }
    }
}
