/*
 * Base for the app's view models. It raises PropertyChanged for bindings and offers Title, Icon
 * and an IsInitialized flag. SetProperty is the shared path for setters that should notify only on
 * a real change.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Jalrebex.Selmenex.ViewModel
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public const string IsBusyPropertyName = "IsBusy";

        private string _title = string.Empty;
        private string _icon;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        /// <summary>
        /// A plain property: setting it raises no notification.
        /// </summary>
        public bool IsInitialized { get; set; }

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
        {
            // Uses the type's default equality, so assigning a different List instance with the
            // same items still notifies.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
