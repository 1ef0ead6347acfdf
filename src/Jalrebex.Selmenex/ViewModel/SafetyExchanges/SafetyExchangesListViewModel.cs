/*
 * Backs the list of safety exchanges. It loads all of them through the controller, keeps a count
 * message and an enabled flag for the submit button, and deletes items directly. Creating, editing
 * and syncing are not done here: they raise NewEventHandler, EditEventHandler or SyncEventHandler,
 * and the subscribing page acts on them. A new exchange is signalled with the id "-1", and an edit
 * with the item's id as a string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Resx;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel.SafetyExchanges
{
    public class SafetyExchangesListViewModel : BaseViewModel
    {
        private bool _isEnabled;
        /// <summary>
        /// Starts as an empty list so SubmitBtnEnabled and GetItem work before the first load.
        /// </summary>
        private List<SafetyExchange> _safetyExchanges;
        private string _safetyExchangeSyncMessage;

        private Command _submitSafetyExchangeCommand;
        private Command _deleteSafetyExchangeCommand;
        private Command _addSafetyExchangeCommand;

        private readonly ISafetyExchangeController _seController;

        /// <summary>
        /// These are public delegate fields, not events, so subscribers assign or combine handlers
        /// on them; each is invoked only when it is non-null.
        /// </summary>
        public EventHandler<IdentityEventArgs> NewEventHandler;
        public EventHandler<IdentityEventArgs> EditEventHandler;
        public EventHandler SyncEventHandler;

        public SafetyExchangesListViewModel()
        {
            Title = AppResources.TxtSafetyExchanges;
            _safetyExchanges = new List<SafetyExchange>();
            _seController = StartUp.ServiceProvider.GetService<ISafetyExchangeController>();
        }

        public List<SafetyExchange> MySafetyExchanges
        {
            get => _safetyExchanges;
            set
            {
                _safetyExchanges = value;
                OnPropertyChanged(nameof(MySafetyExchanges));
            }
        }

        public string SafetyExchangeSyncMessage
        {
            get => _safetyExchangeSyncMessage;
            set
            {
                _safetyExchangeSyncMessage = value;
                OnPropertyChanged(nameof(SafetyExchangeSyncMessage));
            }
        }

        /// <summary>
        /// The commands are created on first access and reused afterwards; the delete command
        /// expects the SafetyExchange as its parameter.
        /// </summary>
        public Command DeleteSafetyExchange =>
            _deleteSafetyExchangeCommand ?? (_deleteSafetyExchangeCommand =
                new Command<SafetyExchange>(DeleteMySafetyExchange));

        public Command AddSafetyExchange =>
            _addSafetyExchangeCommand ?? (_addSafetyExchangeCommand = new Command(CreateNewSafetyExchange));

        public Command SubmitSafetyExchanges => _submitSafetyExchangeCommand ??
                                                (_submitSafetyExchangeCommand =
                                                    new Command(SyncMySafetyExchanges));

        protected virtual void OnEdit(IdentityEventArgs e)
        {
            EditEventHandler?.Invoke(this, e);
        }

        protected virtual void OnNew(IdentityEventArgs e)
        {
            NewEventHandler?.Invoke(this, e);
        }

        protected virtual void OnSync(EventArgs e)
        {
            SyncEventHandler?.Invoke(this, e);
        }

        public bool SyncSafetyExchangesIsEnabled
        {
            get => _isEnabled;
            set
            {
                _isEnabled = value;
                OnPropertyChanged(nameof(SyncSafetyExchangesIsEnabled));
            }
        }

        /// <summary>
        /// A null result keeps the previous list, but the button state and message are recomputed
        /// either way.
        /// </summary>
        public async Task PopulateSafetyExchangeList()
        {
            var seList = await _seController.GetAll();

            if (seList != null)
                MySafetyExchanges = seList;
            SubmitBtnEnabled();
        }

        public void EditMySafetyExchange(SafetyExchange item)
        {
            // Passes the numeric id as text, so id 12 becomes "12".
            OnEdit(new IdentityEventArgs(item.SafetyExchangeId.ToString()));
        }

        public SafetyExchange GetItem(int id)
        {
            // Searches only the loaded list and returns null when no item has that id.
            return MySafetyExchanges.FirstOrDefault(p => p.SafetyExchangeId == id);
        }

        private async void DeleteMySafetyExchange(SafetyExchange item)
        {
            await _seController.Delete(item);
            await PopulateSafetyExchangeList();
        }

        private void CreateNewSafetyExchange()
        {
            // Passes "-1" instead of a real id, since no exchange exists yet for this request.
            OnNew(new IdentityEventArgs("-1"));
        }

        public void SubmitBtnEnabled()
        {
            // Enabled only when at least one exchange is listed. With three items the message is
            // the "you have" text, then 3, then the "exchanges to submit" text.
            SyncSafetyExchangesIsEnabled = MySafetyExchanges.Any();
            SafetyExchangeSyncMessage =
                $"{AppResources.TxtYouHave} {MySafetyExchanges.Count} {AppResources.TxtExchangesToSubmit}";
        }

        private async void SyncMySafetyExchanges()
        {
            // Only raises SyncEventHandler; the sync itself runs in whatever code subscribes to
            // it.
            OnSync(new EventArgs());
        }
    }
}
