/*
 * Uploads pending dust assessments to the service as one batch and clears the local dust data
 * after the service accepts them.
 */
using Jalrebex.Selmenex.Dto;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Domain.Structures;
using Profile = Jalrebex.Selmenex.Domain.Structures.Profile;
using Jalrebex.Selmenex.Extensions;
using Jalrebex.Portable.Shared.interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace Jalrebex.Selmenex.Controllers
{
    public class UploadDustAssessment : ProcessResult, ICommandAsync
    {
        private readonly ICommunicationHelper _communicationHelper;
        private readonly IDustAssessmentController _dustAssessmentController;
        private readonly IDataContainer _dataContainer;
        private readonly Profile _profile;
        public UploadDustAssessment(ICommunicationHelper communicationHelper, Profile profile)
        {
            _communicationHelper = communicationHelper;
            _dustAssessmentController = StartUp.ServiceProvider.GetService<IDustAssessmentController>();
            _dataContainer = StartUp.ServiceProvider.GetService<IDataContainer>();
            _profile = profile;
        }

        /// <summary>
        /// Follows the same pattern as the close-call upload. An empty batch skips the request but
        /// counts as success, and a failed or rejected post leaves the data in place. The method
        /// returns true whatever happens, leaving the real result in Success.
        /// </summary>
        public async Task<bool> Execute()
        {
            try
            {
                StartProcess();
                var dustAssessments = await TransferMyDustAssessments();
                if (dustAssessments.DustAssessments.Count == 0)
                {
                    Success = true;
                }
                else
                {
                    Success = await _communicationHelper.SaveDustAssessments(dustAssessments, _profile);
                }
                if (Success)
                {
                    await _dustAssessmentController.ClearDown();
                }
            }
            catch (Exception e)
            {
                AddException(e);
                AppCentreAnalytics.Error.Track(e);
                Success = false;
            }
            finally
            {
                EndProcess();
            }
            return true;
        }

        /// <summary>
        /// Reads only the records that GetAllToAdd returns and converts each one with ToDto, using
        /// the profile and data container. An empty result yields a DTO holding an empty list,
        /// never null.
        /// </summary>
        public async Task<DustAssessmentDtos> TransferMyDustAssessments()
        {
            var dusts = new DustAssessmentDtos()
            {
                DustAssessments = new List<DustAssessmentDto>()
            };
            var dustassessments = await _dustAssessmentController.GetAllToAdd();
            foreach (DustAssessment dust in dustassessments)
            {
                dusts.DustAssessments.Add(dust.ToDto(_profile, _dataContainer));
            }
            return dusts;
        }

    }
}
