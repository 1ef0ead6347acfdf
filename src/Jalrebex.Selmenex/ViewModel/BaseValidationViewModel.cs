/*
 * Adds INotifyDataErrorInfo to BaseViewModel. Derived view models call Validate from a property
 * with a rule and a message, and the errors dictionary reports the outcome to bindings through
 * GetErrors, HasErrors and ErrorsChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Jalrebex.Selmenex.ViewModel
{
    public class BaseValidationViewModel : BaseViewModel, INotifyDataErrorInfo
    {
        private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors => _errors.Any();

        public IEnumerable GetErrors(string propertyName)
        {
            return propertyName != null && _errors.TryGetValue(propertyName, out var list) ? list : new List<string>();
        }

        protected void Validate(Func<bool> rule, string message, [CallerMemberName] string propertyName = "")
        {
            if (rule())
            {
                _errors.Remove(propertyName);
            }
            else
            {
                // The list is replaced rather than appended, so a property holds at most one
                // message; for example, a failing rule on Name stores [message] under "Name".
                _errors[propertyName] = new List<string> { message };
            }
            // Raised after every check, even when the outcome did not change.
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
            OnPropertyChanged(nameof(HasErrors));
        }
    }
}
