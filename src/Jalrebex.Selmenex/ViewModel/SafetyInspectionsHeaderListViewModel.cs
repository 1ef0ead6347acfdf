/*
 * View-model that holds the question headers for a safety inspection, read from the application
 * document, and, when editing an existing inspection, its saved answers fetched through the safety
 * inspection controller. Configure fills SIHeaders first and then loads answers only for a
 * positive id. Header ids and answer deletion are separate calls to the same controller.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrebex.Application.Document;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Extensions;
using Jalrebex.Portable.Shared;
using Microsoft.Extensions.DependencyInjection;

namespace Jalrebex.Selmenex.ViewModel
{
    public class SafetyInspectionsHeaderListViewModel : BaseViewModel
    {
        private readonly ISafetyInspectionController _safetyInspectionController;
        private List<SafetyInspectionAnswer> _safetyinspectionanswers;
        private IEnumerable<int> _safetyinspectionheaders;
        private List<DescribedEntityDto> _siheaders;

        public SafetyInspectionsHeaderListViewModel() : base()
        {
            this._safetyinspectionanswers = new List<SafetyInspectionAnswer>();
            this._safetyInspectionController = StartUp.ServiceProvider.GetService<ISafetyInspectionController>();
            this.IsInitialized = false;
        }

        public List<SafetyInspectionAnswer> SafetyInspectionAnswers
        {
            get => _safetyinspectionanswers;
            set
            {
                if (_safetyinspectionanswers == value)
                    return;

                _safetyinspectionanswers = value;
                OnPropertyChanged(nameof(SafetyInspectionAnswers));
            }
        }

        public List<DescribedEntityDto> SIHeaders
        {
            get => _siheaders;
            set
            {
                if (_siheaders == value)
                    return;

                _siheaders = value;
                OnPropertyChanged(nameof(SIHeaders));
            }
        }


        public IEnumerable<int> SafetyInspectionHeaders => _safetyinspectionheaders;

        /// <summary>
        /// An id of zero or less means a new inspection, so answers stay as the empty list made in
        /// the constructor. For example, Configure(0) leaves SafetyInspectionAnswers empty, while
        /// Configure(5) replaces it with the answers stored for 5.
        /// </summary>
        public async Task Configure(int id)
        {
            SetUpHeaders();

            if (id > 0)
            {
                await ManageEdit(id);
            }
        }
        public void SetUpHeaders()
        {
            GetSIHeaders();
        }
        private async Task ManageEdit(int id)
        {
            this.SafetyInspectionAnswers = await this._safetyInspectionController.GetAnswersById(id);
        }

        /// <summary>
        /// The result goes only to the field, and SafetyInspectionHeaders raises no change
        /// notification, so read that property after awaiting this call.
        /// </summary>
        public async Task GetAllSafetyInspectionHeaders(int id)
        {
            _safetyinspectionheaders = await _safetyInspectionController.GetHeadersById(id);
        }

        /// <summary>
        /// The get date headers.
        /// </summary>
        private async void GetSIHeaders()
        {
            // The field is set directly, bypassing the setter, so the loop below fills this new
            // list and a single notification is raised at the end. If no entity named
            // siquestionheader exists, the list stays empty.
            _siheaders = new List<DescribedEntityDto>();

            // Fetch the entity
            var item = App.DataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "siquestionheader");

            // If we have one then move onto the item
            if (item != null)
            {
                // Combine any headers in the entity item together in one collection.
                foreach (var entityItem in item.Items)
                {
                    SIHeaders.Add(entityItem);
                }
            }
            // Bound views are told of the new list once it is filled.
            OnPropertyChanged(nameof(SIHeaders));
        }


        /// <summary>
        /// Answers are deleted one at a time, each awaited before the next, so an exception from
        /// Delete stops the remaining deletions.
        /// </summary>
        public async Task RemoveAnswers(IEnumerable<SafetyInspectionAnswer> answersToRemove)
        {
            foreach (SafetyInspectionAnswer answer in answersToRemove)
            {
                await this._safetyInspectionController.Delete(answer);
            }
        }
    }
}
