/*
 * Holds dashboard page state: it sets the localized title, marks itself not initialized and
 * exposes a busy flag that notifies bindings.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Jalrebex.Selmenex.DependancyInterfaces;

namespace Jalrebex.Selmenex.ViewModel.Home
    {
	public class DashboardViewModel : BaseViewModel
		{
		bool _isBusy;
		public DashboardViewModel()
			{
			Title = Jalrebex.Selmenex.Resx.AppResources.TxtDashboard;
			IsInitialized = false;
			}

        public bool IsBusy
            {
            get { return this._isBusy; }
            set
                {
                this._isBusy = value;
                this.OnPropertyChanged(IsBusyPropertyName);
                }
            }

        /// <summary>
        /// Delegates to the platform IUpdateOnLoad implementation resolved through
        /// DependencyService.
        /// </summary>
        public async Task CheckForUpdates()
            {
            await DependencyService.Get<IUpdateOnLoad>().CheckforUpdates();
            }

		}
    }
