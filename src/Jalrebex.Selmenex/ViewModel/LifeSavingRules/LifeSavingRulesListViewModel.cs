/*
 * Loads the life-saving rules as a grouped list. Configure asks an ISafetyBehaviourController,
 * resolved from StartUp.ServiceProvider, for the rules and wraps each one as its own group.
 */
using System.Collections.Generic;
using System.Linq;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Dto;
using Jalrebex.Selmenex.Resx;
using Microsoft.Extensions.DependencyInjection;

namespace Jalrebex.Selmenex.ViewModel.LifeSavingRules
{
    public class LifeSavingRulesListViewModel : BaseViewModel
    {
        private List<KeyValuePair<string, List<SafetyPromiseDto>>> _lifeSavingRules = new List<KeyValuePair<string, List<SafetyPromiseDto>>>();

        public LifeSavingRulesListViewModel()
        {
            Title = AppResources.TxtLifeSavingRules;
        }

        public List<KeyValuePair<string, List<SafetyPromiseDto>>> LifeSavingRules
        {
            get => _lifeSavingRules;
            set => SetProperty(ref _lifeSavingRules, value);
        }

        public void Configure()
        {
            // Each rule becomes a pair keyed by its Description, holding one SafetyPromiseDto that
            // copies its Id and Description. For example, rule 4 gives one group with one item
            // whose Id is 4.
            LifeSavingRules = StartUp.ServiceProvider.GetService<ISafetyBehaviourController>().GetLifeSavingRules()
                .Select(p => new KeyValuePair<string, List<SafetyPromiseDto>>(p.Description,
                    new List<SafetyPromiseDto> { new SafetyPromiseDto { Id = p.Id, Description = p.Description } }))
                .ToList();
        }
    }
}
