using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Controllers;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Model;
using Jalrebex.Selmenex.Resx;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.Feedback
{
    /// <summary>
    /// Runs UserSyncController after a profile login: one row per step, turning to a tick or a cross.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserSyncControl : ContentPage
    {
        private readonly ObservableCollection<Test> _tests = new ObservableCollection<Test>();
        private bool _started;
        private bool _succeeded;

        public UserSyncControl()
        {
            InitializeComponent();

            FlowDirection = Device.FlowDirection;
            lvTests.ItemsSource = _tests;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (_started)
            {
                return;
            }
            _started = true;

            App.UserDialogs.ShowLoading(AppResources.TxtLoading);
            var controller = new UserSyncController((ITestHelper)StartUp.ServiceProvider.GetService(typeof(ITestHelper)));
            for (int i = 0; i < controller.Count; i++)
            {
                _tests.Add(new Test { Id = i + 1, Title = controller[i].Text, Image = "icon_wait.png" });
            }

            var passed = 0;
            controller.ProcessResult += (sender, args) =>
            {
                if (args.Success)
                {
                    passed++;
                }
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Steps are matched by Name, the 1-based row id; a replaced row redraws its image.
                    var row = _tests.First(p => p.Id.ToString() == args.Name);
                    _tests[_tests.IndexOf(row)] = new Test { Id = row.Id, Title = row.Title, Image = args.Success ? "tick.png" : "cross.png" };
                });
            };

            await Task.Run(() => controller.Execute());
            _succeeded = passed == controller.Count;
            if (_succeeded)
            {
                Preferences.Set(Keys.ValidProfile, true);
            }
            App.UserDialogs.HideLoading();
            MessagingCenter.Send(this, "Update Hub");
        }

        private async void BtnClose_OnClicked(object sender, EventArgs e)
        {
            // After a good sync every modal of the sign-in flow closes and the dashboard shows, also for a
            // sign-in started from Settings > Profile; otherwise only this page closes.
            var navigation = Xamarin.Forms.Application.Current.MainPage.Navigation;
            do
            {
                await navigation.PopModalAsync();
            }
            while (_succeeded && navigation.ModalStack.Count > 0);
            if (_succeeded)
            {
                App.homeView.NavigateTo(new Root.MenuItem { TargetType = typeof(Pages.Home.DashboardView) });
            }
        }
    }
}
