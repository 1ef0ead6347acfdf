/*
 * Base view model that loads the pick-lists shared by project forms: divisions, life saving rules
 * and behaviour types. Each comes from a service resolved through StartUp.ServiceProvider at call
 * time. Each loader replaces its whole list and then raises OnPropertyChanged, because a plain
 * List does not notify bindings of changes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Model;
using Jalrebex.Selmenex.ViewModel;
using Microsoft.Extensions.DependencyInjection;

namespace Jalrebex.Selmenex.Shared.Xamarin.ViewModel
{
    public class ProjectBaseViewModel : BaseViewModel
    {
        /// <summary>
        /// The lists start empty, so bindings see no items rather than null before any loader runs.
        /// </summary>
        public List<Division> Divisions { get; private set; } = new List<Division>();
        public List<LsrItem> LifesavingRules { get; private set; } = new List<LsrItem>();
        public List<BehaviourType> BehaviourTypes { get; private set; } = new List<BehaviourType>();

        public ProjectBaseViewModel()
        {
        }

        public async Task GetDivisions()
        {
            var org = StartUp.ServiceProvider.GetService<IOrganizationalController>();
            var config = StartUp.ServiceProvider.GetService<IConfigController>();
            // The default company is stored in config by its description. That description is read
            // and matched to a company, and the company's Identity selects the divisions.
            var company = org.CompanyFromDescription(await config.GetValue(DbConstants.ConfigDb.DefaultCompany));
            Divisions = org.GetDivisions(company.Identity).ToList();
            OnPropertyChanged(nameof(Divisions));
        }

        public void GetLifesavingRules()
        {
            LifesavingRules = StartUp.ServiceProvider.GetService<ISafetyBehaviourController>().GetLifeSavingRules().ToList();
            OnPropertyChanged(nameof(LifesavingRules));
        }

        public void GetBehaviourTypes()
        {
            BehaviourTypes = StartUp.ServiceProvider.GetService<ISafetyBehaviourController>().GetBehaviourTypes().ToList();
            OnPropertyChanged(nameof(BehaviourTypes));
        }
    }
}
