using Jalrebex.Selmenex.ViewModel.Feedback;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.Feedback
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SCSyncControl : ContentPage
    {
        SCSyncControlViewModel _viewModel => BindingContext as SCSyncControlViewModel;
        bool _started;

        public SCSyncControl()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            BindingContext = new SCSyncControlViewModel();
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
