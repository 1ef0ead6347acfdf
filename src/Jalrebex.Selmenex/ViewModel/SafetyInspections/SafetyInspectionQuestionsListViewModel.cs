/*
 * Builds the question list for one safety inspection, saves its answers and turns "no" answers
 * into close calls. Configure must run first: it loads the inspection, awaits the inherited
 * GetDivisions and fills SIQuestionConfigs from the header-question relationship data held in
 * App.DataContainer. Save then relies on that state. It inserts new answers, updates existing ones
 * and queues a close call for each new answer of 0. Close-call building reads the stored
 * inspection, the inherited Divisions and SIQuestionConfigs, and the queue in SICloseCalls is
 * shared between successive saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Model;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Resx;
using CloseCall = Jalrebex.Selmenex.Domain.Sqlite.CloseCall;
using Jalrebex.Selmenex.Shared.Xamarin.ViewModel;
using Microsoft.Extensions.DependencyInjection;
namespace Jalrebex.Selmenex.ViewModel.SafetyInspections
{
    public class SafetyInspectionQuestionsListViewModel : ProjectBaseViewModel
    {
        /// <summary>
        /// Answers for the inspection; Save walks this field, so whatever list the
        /// SafetyInspectionAnswers setter last assigned is what gets saved.
        /// </summary>
        List<SafetyInspectionAnswer> _safetyinspectionanswers;
        ISafetyInspectionController _siController;
        ICloseCallController _ccController;

        /// <summary>
        /// Filled by GetSIQuestions with one entry per header-question relationship;
        /// ConCatDescription looks up QuestionId here by ConfigId.
        /// </summary>
        public List<SIQuestionConfig> _siquestionconfig;
        /// <summary>
        /// Queue of close calls built during Save; CreateCloseCalls writes every entry, so it can
        /// hold both unwritten calls and ones already given a CloseCallId.
        /// </summary>
        List<CloseCall> _closeCalls;
        /// <summary>
        /// Loaded in Configure and read by CreateCloseCallFromInspection for date, site, division,
        /// project, location and time zone.
        /// </summary>
        SafetyInspection _safetyInspection;

        public SafetyInspectionQuestionsListViewModel()
            : base()
        {
            _safetyinspectionanswers = new List<SafetyInspectionAnswer>();
            _closeCalls = new List<CloseCall>();
            // Controllers are resolved from the static service provider at construction, not
            // injected, so StartUp.ServiceProvider must be built before this view model is
            // created.
            _siController = StartUp.ServiceProvider.GetService<ISafetyInspectionController>();
            _ccController = StartUp.ServiceProvider.GetService<ICloseCallController>();
        }

        public List<SafetyInspectionAnswer> SafetyInspectionAnswers
        {
            get { return _safetyinspectionanswers; }
            set
            {
                if (_safetyinspectionanswers == value)
                    return;

                _safetyinspectionanswers = value;
                OnPropertyChanged(nameof(SafetyInspectionAnswers));
            }
        }

        public List<SIQuestionConfig> SIQuestionConfigs
        {
            get { return _siquestionconfig; }
            set
            {
                if (_siquestionconfig == value)
                    return;

                _siquestionconfig = value;
                OnPropertyChanged(nameof(SIQuestionConfigs));
            }
        }

        public List<CloseCall> SICloseCalls
        {
            get { return _closeCalls; }
            set
            {
                if (_closeCalls == value)
                    return;

                _closeCalls = value;
                OnPropertyChanged(nameof(SICloseCalls));
            }
        }

        public async Task Configure(int id, List<int> headersIds)
        {
            // The inspection is fetched even when id is 0, because close-call creation during Save
            // reads _safetyInspection.
            _safetyInspection = await _siController.GetById(id);
            await GetDivisions();
            // Questions are loaded before any existing answers, so SIQuestionConfigs is ready for
            // ConCatDescription lookups when Save runs.
            await GetSIQuestions(headersIds);
            // Answers are loaded only for an existing inspection; for id 0 the empty list from the
            // constructor stays, and Save writes whatever answers the caller adds to it.
            if (id != 0)
                await ManageEdit(id);
        }

        private async Task ManageEdit(int id)
        {
            SafetyInspectionAnswers = await _siController.GetAnswersById(id);
        }

        public async Task Save(bool createCCs)
        {
            // Close calls written by an earlier save (they have a CloseCallId) leave the queue;
            // unwritten ones queued by a save without createCCs stay, so the caller still sees
            // them after this save writes them.
            SICloseCalls.RemoveAll(cc => cc.CloseCallId > 0);
            foreach (var answer in _safetyinspectionanswers)
            {
                // An id below 1 marks an answer not yet stored, so it is inserted; stored answers
                // are updated and never produce a close call, even when their Answer is 0.
                if (answer.SafetyInspectionAnswerId < 1)
                {
                    // Answer 0 is the "no" case; ConCatDescription labels it with
                    // AppResources.TxtNo.
                    if (answer.Answer == 0)
                    {
                        // The close call is queued before the answer is inserted, so it is built
                        // from the answer's values as they were in the list.
                        CreateCloseCallFromInspection(answer);
                    }
                    await _siController.Add(answer);
                }
                else
                {
                    await _siController.Update(answer);
                }
            }
            // Close calls are always collected in SICloseCalls during the loop but only written
            // when createCCs is true, after all answers are saved, together with any left queued
            // by an earlier save without createCCs.
            if (createCCs)
            {
                await CreateCloseCalls();
            }
        }

        private async Task GetSIQuestions(List<int> headersIds)
        {
            // The list is replaced on each call, so calling Configure again rebuilds the configs
            // instead of appending to the old ones.
            _siquestionconfig = new List<SIQuestionConfig>();

            // Header identities are strings and are parsed for the Contains test, so a non-numeric
            // identity makes int.Parse throw. Headers come out in the entity's item order, not in
            // the order of headersIds.
            var headers = App.DataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "siquestionheader").Items
                            .Where(t => headersIds.Contains(int.Parse(t.Identity)));

            var headerqs = App.DataContainer.ApplicationDocument.Relationships.FirstOrDefault(p => p.Name == "siquestionheader->siquestion").Items;
            var qs = App.DataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "siquestion").Items;

            foreach (var header in headers)
            {
                // For one header this yields every question on the right side of its
                // relationships. For example, header "3" with relationships (id "7", 3→"10") and
                // (id "8", 3→"11") yields questions 10 and 11.
                var s = headerqs
                            .Where(m => m.LeftIdentity == header.Identity)
                            .Select(headerqs => qs.Where(u => u.Identity == headerqs.RightIdentity))
                            .SelectMany(t => t);

                foreach (var c in s)
                {
                    // The relationship is looked up again to get its own identity, which becomes
                    // ConfigId; in the example above this gives configs (7, 3, 10) and (8, 3, 11).
                    var relationship = headerqs.FirstOrDefault(p => p.LeftIdentity == header.Identity && p.RightIdentity == c.Identity);
                    int configId = int.Parse(relationship.Identity);
                    int headerId = int.Parse(header.Identity);
                    int questionId = int.Parse(c.Identity);
                    SIQuestionConfigs.Add(
                        new SIQuestionConfig()
                        {
                            ConfigId = configId,
                            HeaderId = headerId,
                            QuestionId = questionId,
                            QuestionDescription = c.Description,
                            HeaderDescription = header.Description
                        });
                }
            }
        }

        private void CreateCloseCallFromInspection(SafetyInspectionAnswer sia)
        {
            // The division and then the project are matched by id from the stored inspection;
            // their Description values fill the close call's Division and Project.
            var division = Divisions.FirstOrDefault(p => p.Id == _safetyInspection.DivisionId);
            var cc = new CloseCall()
            {
                EventDate = DateTime.Parse(_safetyInspection.InspectionDate).ToString("O"),
                EventTime = DateTime.Parse(_safetyInspection.InspectionDate).ToString("t"),
                Description = ConCatDescription(sia),
                SiteType = _safetyInspection.SiteType,
                Division = division.Description,
                Project = division.Projects.FirstOrDefault(p => p.Id == _safetyInspection.ProjectId).Description,
                Location = _safetyInspection.Location,
                Status = App.DataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "resolutionstatus").Items.First().Description,
                TimeZone = _safetyInspection.TimeZone,
                UniqueId = Guid.NewGuid().ToString(),
                Resolution = String.Empty,
                Latitude = String.Empty,
                Longtitude = String.Empty,
                Accuracy = string.Empty
            };
            SICloseCalls.Add(cc);
        }

        /// <summary>
        /// Builds "header - question - TxtNo (comments)" from the answer. A header or question that
        /// is not found stays empty, leaving only the separators.
        /// </summary>
        private string ConCatDescription(SafetyInspectionAnswer sia)
        {
            string header = string.Empty, question = string.Empty;
            //get header text
            var headersEntity = App.DataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "siquestionheader");
            if (headersEntity != null)
            {
                // Item identities are strings, so HeaderId is compared in its ToString form.
                var item = headersEntity.Items.FirstOrDefault(x => x.Identity == sia.HeaderId.ToString());
                if (item != null)
                    header = item.Description;
            }
            //get question text
            int questionId = SIQuestionConfigs.FirstOrDefault(p => p.ConfigId == sia.ConfigId).QuestionId;
            var questionsEntity = App.DataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "siquestion");
            if (questionsEntity != null)
            {
                var item = questionsEntity.Items.FirstOrDefault(x => x.Identity == questionId.ToString());
                if (item != null)
                    question = item.Description;
            }
            return (header + " - " + question + " - " + AppResources.TxtNo + " (" + sia.Comments + ")");
        }

        /// <summary>
        /// Adds each queued close call one at a time; each gets its CloseCallId on insert, and the
        /// next Save drops written ones from the queue, so a second Save does not send them again.
        /// </summary>
        private async Task CreateCloseCalls()
        {
            foreach (var cc in SICloseCalls)
            {
                await _ccController.Add(cc);
            }
        }
    }
}
