/*
 * Routes safety inspection work to a command service for writes and a query service for reads,
 * covering inspections, their answers and their feature images. Each Add, Update and Delete skips
 * a null item and otherwise passes it straight on. Deleting an inspection first asks the query
 * service for its images and answers and removes each one before the inspection row. Read methods
 * replace a null query result with a blank object or a one-item list, so callers are not handed
 * null. ClearDown drops and recreates all three tables.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core.CommandServices;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Core.QueryServices;
using Jalrebex.Selmenex.Domain.Sqlite;

namespace Jalrebex.Selmenex.Controllers
{
    public class SafetyInspectionController : ISafetyInspectionController, IDataSync
    {
        /// <summary>
        /// Handles every write for this controller, including dropping and creating tables.
        /// </summary>
        private readonly ISafetyInspectionCommandService _safetyInspectionCommandService;
        /// <summary>
        /// Used for the read methods and also inside Delete(SafetyInspection) to find the child
        /// rows to remove.
        /// </summary>
        private readonly ISafetyInspectionQueryService _safetyInspectionQueryService;

        public SafetyInspectionController(ISafetyInspectionCommandService safetyInspectionCommandService,
            ISafetyInspectionQueryService safetyInspectionQueryService)
        {
            _safetyInspectionCommandService = safetyInspectionCommandService;
            _safetyInspectionQueryService = safetyInspectionQueryService;
        }
        
        /// <summary>
        /// A null item is ignored without an exception, so the caller cannot tell a skipped add
        /// from a completed one.
        /// </summary>
        public async Task Add(SafetyInspection item)
        {
            if (item != null)
            {
                await _safetyInspectionCommandService.AddSafetyInspection(item).ConfigureAwait(false);
            }
        }

        public async Task Add(SafetyInspectionAnswer item)
        {
            if (item != null)
                await _safetyInspectionCommandService.AddSafetyInspectionAnswer(item).ConfigureAwait(false);
        }

        public async Task Add(FeatureImage item)
        {
            if (item != null)
                await _safetyInspectionCommandService.AddFeatureImage(item).ConfigureAwait(false);
        }

        /// <summary>
        /// Wipes all stored rows by dropping the image, answer and inspection tables in that order
        /// and recreating them in the same order. Each call is awaited before the next starts, so
        /// no create runs until every drop has finished.
        /// </summary>
        public async Task ClearDown()
        {
            await _safetyInspectionCommandService.DropFeatureImageTable().ConfigureAwait(false);
            await _safetyInspectionCommandService.DropSafetyInspectionAnswerTable().ConfigureAwait(false);
            await _safetyInspectionCommandService.DropSafetyInspectionTable().ConfigureAwait(false);
            await _safetyInspectionCommandService.CreateFeatureImageTable().ConfigureAwait(false);
            await _safetyInspectionCommandService.CreateSafetyInspectionAnswerTable().ConfigureAwait(false);
            await _safetyInspectionCommandService.CreateSafetyInspectionTable().ConfigureAwait(false);
        }

        /// <summary>
        /// Removes children before the parent, so no image or answer keyed to this
        /// SafetyInspectionId is left after the inspection is gone. Both loops expect the query
        /// results to be non-null lists.
        /// </summary>
        public async Task Delete(SafetyInspection item)
        {
            if (item != null)
            {
                //first delete all images
                var images =
                    await _safetyInspectionQueryService.GetFeatureImagesBySafetyInspectionId(item.SafetyInspectionId)
                        .ConfigureAwait(false);
                // Images are deleted one at a time through Delete(FeatureImage), each awaited
                // before the next.
                foreach (var image in images)
                {
                    await Delete(image).ConfigureAwait(false);
                }

                //then delete all answers
                var answers = await _safetyInspectionQueryService
                    .GetSafetyInspectionAnswersByInspectionId(item.SafetyInspectionId).ConfigureAwait(false);
                foreach (var answer in answers)
                {
                    await Delete(answer).ConfigureAwait(false);
                }
                
                //delete self
                await _safetyInspectionCommandService.DeleteSafetyInspection(item).ConfigureAwait(false);
            }
        }
        public async Task Delete(SafetyInspectionAnswer item)
        {
            if (item != null)
                await _safetyInspectionCommandService.DeleteSafetyInspectionAnswer(item).ConfigureAwait(false);
        }

        public async Task Delete(FeatureImage item)
        {
            if (item != null)
                await _safetyInspectionCommandService.DeleteFeatureImage(item).ConfigureAwait(false);
        }

        /// <summary>
        /// On a null query result the list holds one default SafetyInspection, so its Count is 1,
        /// not 0. A caller that checks for an empty list sees one entry.
        /// </summary>
        public async Task<List<SafetyInspection>> GetAll()
        {
            var toReturn = await _safetyInspectionQueryService.GetAllMySafetyInspections().ConfigureAwait(false);
            if (toReturn == null)
            {
                toReturn = new List<SafetyInspection>();
                toReturn.Add(new SafetyInspection());
            }   
                
            return toReturn;
        }

        /// <summary>
        /// Uses the same one-placeholder fallback as GetAll, but reads the to-add inspections
        /// instead of all of them.
        /// </summary>
        public async Task<List<SafetyInspection>> GetAllToAdd()
        {
            var toReturn = await _safetyInspectionQueryService
                .GetAllMySafetyInspectionsToAdd().ConfigureAwait(false);
            if (toReturn == null)
            {
                toReturn = new List<SafetyInspection>();
                toReturn.Add(new SafetyInspection());
            }   
                
            return toReturn;
        }

        /// <summary>
        /// The id is the parent inspection's id. On a null result the caller gets one blank answer,
        /// not an empty list.
        /// </summary>
        public async Task<List<SafetyInspectionAnswer>> GetAnswersById(int id)
        {
            var toReturn = await _safetyInspectionQueryService.GetSafetyInspectionAnswersByInspectionId(id)
                .ConfigureAwait(false);
            if (toReturn == null)
            {
                toReturn = new List<SafetyInspectionAnswer>();
                toReturn.Add(new SafetyInspectionAnswer());
            }   

            return toReturn;
        }

        /// <summary>
        /// When no inspection matches, the result is a new SafetyInspection with default property
        /// values, not null.
        /// </summary>
        public async Task<SafetyInspection> GetById(int id)
        {
            var toReturn = await _safetyInspectionQueryService.GetSafetyInspectionById(id).ConfigureAwait(false);
            if (toReturn == null)
                toReturn = new SafetyInspection();

            return toReturn;
        }

        /// <summary>
        /// Unlike the other list methods, a null result becomes an empty list with no placeholder
        /// entry.
        /// </summary>
        public async Task<List<int>> GetHeadersById(int id)
        {
            var toReturn = await _safetyInspectionQueryService.GetInspectionHeadersForInspection(id)
                .ConfigureAwait(false);
            if (toReturn == null)
                toReturn = new List<int>();

            return toReturn;
        }

        /// <summary>
        /// A missing image comes back as a new FeatureImage with default values.
        /// </summary>
        public async Task<FeatureImage> GetImageById(int id)
        {
            var toReturn = await _safetyInspectionQueryService.GetImageByFeatureImageId(id).ConfigureAwait(false);
            if (toReturn == null)
                toReturn = new FeatureImage();

            return toReturn;
        }

        /// <summary>
        /// The id is a SafetyInspectionId, the same key Delete(SafetyInspection) uses. A null
        /// result yields one blank FeatureImage.
        /// </summary>
        public async Task<List<FeatureImage>> GetImagesById(int id)
        {
            var toReturn = await _safetyInspectionQueryService.GetFeatureImagesBySafetyInspectionId(id)
                .ConfigureAwait(false);
            if (toReturn == null)
            {
                toReturn = new List<FeatureImage>();
                toReturn.Add(new FeatureImage());
            }   

            return toReturn;
        }

        /// <summary>
        /// A null item is skipped. Otherwise the command service receives the item as given.
        /// </summary>
        public async Task Update(SafetyInspection item)
        {
            if (item != null)
                await _safetyInspectionCommandService.UpdateSafetyInspection(item).ConfigureAwait(false);
        }

        public async Task Update(SafetyInspectionAnswer item)
        {
            if (item != null)
                await _safetyInspectionCommandService.UpdateSafetyInspectionAnswer(item).ConfigureAwait(false);
        }

        public async Task Update(FeatureImage item)
        {
            if (item != null)
                await _safetyInspectionCommandService.UpdateFeatureImage(item).ConfigureAwait(false);
        }

        /// <summary>
        /// Holds no state of its own and returns whatever the query service's Any reports.
        /// </summary>
        public async Task<bool> HasOutstandingChangesAsync()
        {
            return await _safetyInspectionQueryService.Any().ConfigureAwait(false);
        }
    }
}
