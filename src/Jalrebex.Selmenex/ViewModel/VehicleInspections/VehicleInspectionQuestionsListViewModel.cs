/*
 * A view model for the vehicle inspection question list. Configure loads the inspection and the
 * divisions, then builds one question config per header and question pair from the application
 * document's entities and relationships. For an existing inspection it also loads the saved
 * answers. Save adds answers that have no id yet and updates the rest. Close calls are built from
 * the loaded inspection, the divisions and the document's lookup entities, and they are added to
 * VICloseCalls. Configure has to run before Save or any close-call creation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Shared.Xamarin.ViewModel;
using Jalrebex.Selmenex.ViewModel;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.Domain;
using Acr.UserDialogs;
using Xamarin.Forms;
using Microsoft.Extensions.DependencyInjection;
using Jalrebex.Application.Document;
using Jalrebex.Selmenex.Domain.Model;

namespace Jalrebex.Selmenex.ViewModel.VehicleInspections
{
    public class VehicleInspectionQuestionsListViewModel : ProjectBaseViewModel
    {
        /// <summary>
        /// Starts empty, stays empty for a new inspection and is replaced by the saved answers in
        /// ManageEdit.
        /// </summary>
        private List<VehicleInspectionAnswer> _vehicleInspectionAnswers;
        /// <summary>
        /// The public field behind VIQuestionConfigs. GetVIQuestions assigns it directly, so the
        /// new list raises no change notification.
        /// </summary>
        public List<Domain.Model.VIQuestionConfig> _viQuestionConfig;
        private List<CloseCall> _closeCalls;
        private Selmenex.Domain.Sqlite.VehicleInspection _vehicleInspection;
        private Selmenex.Core.Controllers.IVehicleInspectionController _viController;

        public VehicleInspectionQuestionsListViewModel() : base()
        {
            _vehicleInspectionAnswers = new List<VehicleInspectionAnswer>();
            _closeCalls = new List<CloseCall>();
            _viController = StartUp.ServiceProvider.GetService<Core.Controllers.IVehicleInspectionController>();
        }

        public List<VehicleInspectionAnswer> VehicleInspectionAnswers
        {
            get => _vehicleInspectionAnswers;
            set
            {
                // A reference check: assigning the same list, or changing its contents, raises no
                // notification.
                if (_vehicleInspectionAnswers == value)
                    return;

                _vehicleInspectionAnswers = value;
                OnPropertyChanged(nameof(VehicleInspectionAnswers));
            }
        }

        public List<Domain.Model.VIQuestionConfig> VIQuestionConfigs
        {
            get => _viQuestionConfig;
            set
            {
                if (_viQuestionConfig == value)
                    return;

                _viQuestionConfig = value;
                OnPropertyChanged(nameof(VIQuestionConfigs));
            }
        }

        public List<CloseCall> VICloseCalls
        {
            get => _closeCalls;
            set
            {
                if (_closeCalls == value)
                    return;

                _closeCalls = value;
                OnPropertyChanged("VICloseCalls");
            }
        }

        public async Task Configure(int id, List<int> headersIds)
        {
            // GetById is called even when id is 0.
            _vehicleInspection = await _viController.GetById(id);
            // Fills Divisions, which close-call creation reads later.
            await this.GetDivisions();

            await GetVIQuestions(headersIds);

            // An id of 0 means a new inspection, so its answer list stays empty.
            if (id == 0)
                ManageNew();
            else
                await ManageEdit(id);
        }

        private void ManageNew()
        {
        }

        private async Task ManageEdit(int id)
        {
            VehicleInspectionAnswers = await _viController.GetAnswersById(id);
        }

        public async Task Save()
        {
            foreach (var item in _vehicleInspectionAnswers)
            {
                // Ids below 1 count as unsaved: an answer with id 0 is added, while one with id 5
                // is updated.
                if (item.VehicleInspectionAnswerId < 1)
                {
                    await _viController.Add(item);
                }
                else
                {
                    await _viController.Update(item);
                }
            }
        }

        private async Task GetVIQuestions(List<int> headersIds)
        {
            // Reset on each call, so running Configure again does not duplicate entries.
            _viQuestionConfig = new List<VIQuestionConfig>();

            // Get from Relationship which Headers do we need to query
            var headerDescriptions = App.DataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "viquestionheader").Items.Where(t => headersIds.Contains(int.Parse(t.Identity)));

            // Relationship to Questions
            var viHeaderRelationship = App.DataContainer.ApplicationDocument.Relationships.FirstOrDefault(p => p.Name == "viquestionheader->viquestion")?.Items;

            // All the Questions
            var allVIQuestions = App.DataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "viquestion").Items;

            // The headers are the "viquestionheader" items whose Identity parses to an int found
            // in headersIds, in the document's order.
            foreach (var header in headerDescriptions)
            {

                // Follows each relationship item whose LeftIdentity is this header to the question
                // with the same RightIdentity. For example, header "3" linked to "10" and "11"
                // yields those two questions.
                var questions = viHeaderRelationship.Where(m => m.LeftIdentity == header.Identity).Select(headerqs => allVIQuestions.Where(u => u.Identity == headerqs.RightIdentity)).SelectMany(t => t);

                foreach (var s in questions)
                {
                    // Get the configId from this Relationship relationship on viHeaderRelationship
                    int configId = int.Parse(viHeaderRelationship.FirstOrDefault(p => p.LeftIdentity == header.Identity && p.RightIdentity == s.Identity).Identity);

                    // int.Parse throws FormatException on an identity that is not numeric.
                    int headerId = int.Parse(header.Identity);
                    int questionId = int.Parse(s.Identity);
                    // One entry per header and question pair, so a question under two headers
                    // appears twice with different ConfigIds.
                    VIQuestionConfigs.Add(new VIQuestionConfig
                    {
                        ConfigId = configId,
                        HeaderId = headerId,
                        QuestionId = questionId,
                        QuestionDescription = s.Description,
                        HeaderDescription = header.Description
                    });
                }
            }
        }

        /// <summary>
        /// Builds a near-miss from the loaded inspection. It needs Configure to have run so that
        /// _vehicleInspection and Divisions are set.
        /// </summary>
        private async Task CreateCloseCallFromInspection(string ccDetail)
        {

            // The division is matched by the inspection's DivisionId, and the project is then
            // looked up within that division's Projects.
            Division division = Divisions.FirstOrDefault(p => p.Id == _vehicleInspection.DivisionId);

            // SiteType is later taken from this list by a match with the not-enough-information
            // text, compared in lower case.
            List<DescribedEntityDto> siteTypes = App.DataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "sitetype").Items;

            // InspectionDate is parsed twice. EventDate uses the round-trip "O" format and
            // EventTime the culture's short time "t". Status is the first "resolutionstatus" item,
            // and each call gets a new Guid.
            CloseCall cc = new CloseCall
            {
                EventDate = DateTime.Parse(_vehicleInspection.InspectionDate).ToString("O"),
                EventTime = DateTime.Parse(_vehicleInspection.InspectionDate).ToString("t"),
                Description = ccDetail,
                Division = division.Description,
                Project = division.Projects.FirstOrDefault(p => p.Id == _vehicleInspection.ProjectId).Description,
                Status = App.DataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "resolutionstatus").Items.First().Description,
                TimeZone = _vehicleInspection.TimeZone,
                UniqueId = Guid.NewGuid().ToString(),
                Resolution = string.Empty,
                Latitude = string.Empty,
                Longtitude = string.Empty,
                Accuracy = string.Empty,
                Location = "Vehicle Inspection",
                SiteType = siteTypes.FirstOrDefault(s => s.Description.ToLower() == AppResources.TxtNotEnoughInformation.ToLower()).Description
            };

            // Appended, so close calls from earlier calls are kept.
            VICloseCalls.Add(cc);
        }

        private string GetCCDescription(string ccDetail, VehicleInspectionAnswer sia)
        {
            // Find the Question and Comments and set them in the CC Description :

            return ConCatDescription(ccDetail, sia);
        }

        private string ConCatDescription(string ccDetail, VehicleInspectionAnswer sia)
        {
            // The answer's ConfigId gives the question through its config.
            string viquestion = VIQuestionConfigs.First(p => p.ConfigId == sia.ConfigId).QuestionDescription;

            // With an empty ccDetail, the question "Tyres ok?" and the comment "worn", the result
            // is "Tyres ok? - " + TxtNo + " (worn)". Trim removes the leading space and the
            // trailing newline. First throws if no config has the answer's ConfigId.
            return (ccDetail + " " + viquestion + " - " + AppResources.TxtNo + $" ({sia.Comments})" + Environment.NewLine).Trim();
        }

        private async Task CreateCloseCalls(string ccDetail)
        {
            // Each call adds one close call built from the loaded inspection.
            await CreateCloseCallFromInspection(ccDetail);

            foreach (var cc in VICloseCalls)
            {
            }
        }
    }
}
