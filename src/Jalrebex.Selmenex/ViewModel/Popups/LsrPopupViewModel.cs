/*
 * Backs a popup for choosing life-saving rules. The caller sets SelectedLifesavingRules, Configure
 * loads every rule and checks the selected ones, and PageClosedTask completes once, when
 * DoneCommand first runs.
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
    public class LsrPopupViewModel : BaseViewModel
    {
        private readonly TaskCompletionSource<bool> _closed = new TaskCompletionSource<bool>();
        private INavigation _navigation;
        private List<LsrItem> _lifeSavingRuleItems = new List<LsrItem>();
        private Command _doneCommand;

        public LsrPopupViewModel(INavigation navigation)
        {
            _navigation = navigation;
        }

        public List<LsrItem> SelectedLifesavingRules { private get; set; } = new List<LsrItem>();

        public List<LsrItem> LifeSavingRuleItems
        {
            get => _lifeSavingRuleItems;
            set => SetProperty(ref _lifeSavingRuleItems, value);
        }

        public Task PageClosedTask => _closed.Task;

        public Command DoneCommand => _doneCommand ?? (_doneCommand = new Command(() => _closed.TrySetResult(true)));

        public Task Configure()
        {
            var rules = StartUp.ServiceProvider.GetService<ISafetyBehaviourController>().GetLifeSavingRules().ToList();
            foreach (var rule in rules)
            {
                // Matches by ConfigId rather than by instance, and only selected entries with
                // IsChecked set count. For example, a checked selection with ConfigId 2 checks the
                // loaded rule with ConfigId 2 and leaves the rest unchecked.
                rule.IsChecked = SelectedLifesavingRules.Any(p => p.IsChecked && p.ConfigId == rule.ConfigId);
            }
            LifeSavingRuleItems = rules;
            return Task.CompletedTask;
        }
    }
}
