/*
 * Backs a popup for choosing safety behaviour headers and their items. The caller sets
 * SelectedBehaviours, calls Configure to mark the options, then awaits PageClosedTask, which
 * DoneCommand completes. Once completed, the task stays completed, and TrySetResult keeps a second
 * tap from throwing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Model;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel.Popups
{
    public class BehaviourHeaderPopupViewModel : BaseViewModel
    {
        private readonly TaskCompletionSource<bool> _closed = new TaskCompletionSource<bool>();
        private List<SafetyBehaviourHeader> _safetyBehaviourOptions = new List<SafetyBehaviourHeader>();
        private string _comments;
        private Command _doneCommand;

        public List<SafetyBehaviourHeader> SelectedBehaviours { private get; set; } = new List<SafetyBehaviourHeader>();

        public string Comments
        {
            get => _comments;
            set => SetProperty(ref _comments, value);
        }

        public List<SafetyBehaviourHeader> SafetyBehaviourOptions
        {
            get => _safetyBehaviourOptions;
            set => SetProperty(ref _safetyBehaviourOptions, value);
        }

        public Task PageClosedTask => _closed.Task;

        public Command DoneCommand => _doneCommand ?? (_doneCommand = new Command(() => _closed.TrySetResult(true)));

        // Offers every header, checked (with its checked items) where the caller's selection holds it.
        public Task Configure()
        {
            var options = StartUp.ServiceProvider.GetService<ISafetyBehaviourController>().GetSafetyBehaviourHeaders().ToList();
            foreach (var option in options)
            {
                // A header counts as chosen only if the selection holds it with IsChecked set; a
                // null selection leaves everything unchecked.
                var selected = SelectedBehaviours?.FirstOrDefault(p => p.Id == option.Id && p.IsChecked);
                option.IsChecked = selected != null;
                foreach (var item in option.Items)
                {
                    // The == true turns a missing selection or null Items into false. For example,
                    // a selected header 2 with item 5 checked leaves only item 5 of header 2
                    // checked.
                    item.IsChecked = selected?.Items?.Any(p => p.Id == item.Id && p.IsChecked) == true;
                }
            }
            SafetyBehaviourOptions = options;
            return Task.CompletedTask;
        }
    }
}
