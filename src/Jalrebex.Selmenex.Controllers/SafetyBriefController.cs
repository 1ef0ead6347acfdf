/*
 * Serves safety briefs and their attached feature images and feature LSRs, passing reads to a
 * query service and writes to a command service. Reads that come back null are replaced with
 * placeholders: list getters return a list holding one default object, and the single-brief getter
 * returns a new default brief. Writes skip null items instead of failing. Deleting a brief first
 * deletes its images and LSRs through the single-item Delete overloads, and ClearDown drops and
 * recreates all three tables.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core;
using Jalrebex.Selmenex.Core.CommandServices;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Core.QueryServices;
using Jalrebex.Selmenex.Domain.Sqlite;

namespace Jalrebex.Selmenex.Controllers
{
    public class SafetyBriefController : ISafetyBriefController, IDataSync
    {
        private readonly ISafetyBriefCommandService _safetyBriefCommandService;
        private readonly ISafetyBriefQueryService _safetyBriefQueryService;

        public SafetyBriefController(ISafetyBriefCommandService safetyBriefCommandService, ISafetyBriefQueryService safetyBriefQueryService)
        {
            _safetyBriefCommandService = safetyBriefCommandService;
            _safetyBriefQueryService = safetyBriefQueryService;
        }

        public async Task<List<SafetyBrief>> GetAll()
        {
            // A null result becomes a one-element list holding a blank SafetyBrief, so callers
            // never see null. An empty list from the service is returned unchanged.
            var items = await _safetyBriefQueryService.GetAllMySafetyBrief();
            if(items == null)
            {
                items = new List<SafetyBrief>();
                items.Add(new SafetyBrief());
            }
            return items;
        }

        public async Task<SafetyBrief> GetById(int id)
        {
            // When no brief is found, the caller gets a new default SafetyBrief instead of null.
            return await _safetyBriefQueryService.GetSafetyBriefById(id) ?? new SafetyBrief();
        }

        public async Task<List<FeatureImage>> GetAllFeatureImagesPerSb(int id)
        {
            var items = await _safetyBriefQueryService.GetFeatureImagesBySafetyBriefId(id);
            if (items == null)
            {
                items = new List<FeatureImage>();
                items.Add(new FeatureImage());
            }
            return items;
        }

        public async Task<FeatureLsr> GetFeatureLsrById(int id)
        {
            if (!string.IsNullOrWhiteSpace(id.ToString()))
                return await _safetyBriefQueryService.GetLsrByFeatureLsrId(id);
            return null;
        }

        public async Task<List<FeatureLsr>> GetAllFeatureLsrsPerSb(int id)
        {
            var items =  await _safetyBriefQueryService.GetFeatureLsrsBySafetyBriefId(id);
            if (items == null)
            {
                items = new List<FeatureLsr>();
                items.Add(new FeatureLsr());
            }
            return items;
        }

        public async Task<FeatureImage> GetFeatureImageById(int id)
        {
            if (!string.IsNullOrWhiteSpace(id.ToString()))
                return await _safetyBriefQueryService.GetImageByFeatureImageId(id);
            return null;
        }

        /// <summary>
        /// Update and Add hand a non-null brief straight to the command service and silently ignore
        /// a null item.
        /// </summary>
        public async Task Update(SafetyBrief item)
        {
            if (item != null)
                await _safetyBriefCommandService.UpdateSafetyBrief(item);
        }
        public async Task Add(SafetyBrief item)
        {
            if (item != null)
                await _safetyBriefCommandService.AddSafetyBrief(item);
        }

        public async Task Delete(SafetyBrief item)
        {
            if (item != null)
            {
                // Children go first. Every image and then every LSR linked by item.Id is deleted
                // through the overloads below, and only then the brief itself, so no attachment is
                // left pointing at a removed brief.
                var images = await _safetyBriefQueryService.GetFeatureImagesBySafetyBriefId(item.Id);
                foreach (var image in images)
                {
                    await Delete(image);
                }
                var lsrs = await _safetyBriefQueryService.GetFeatureLsrsBySafetyBriefId(item.Id);
                foreach (var lsr in lsrs)
                {
                    await Delete(lsr);
                }
                await _safetyBriefCommandService.DeleteSafetyBrief(item);
            }
        }
        public async Task Add(FeatureImage item)
        {
            if (item != null)
                await _safetyBriefCommandService.AddFeatureImage(item);
        }
        public async Task Delete(FeatureImage item)
        {
            if (item != null)
                await _safetyBriefCommandService.DeleteFeatureImage(item);
        }
        public async Task Add(FeatureLsr item)
        {
            if (item != null)
                await _safetyBriefCommandService.AddFeatureLsr(item);
        }
        public async Task Delete(FeatureLsr item)
        {
            if (item != null)
                await _safetyBriefCommandService.DeleteFeatureLsr(item);
        }
        public async Task DeleteAllLsrsForParent(int id)
        {
            // Zero or negative ids do nothing. For a positive id, each LSR of that brief is
            // removed one by one, and the brief and its images stay in place.
            if (id > 0)
            {
                var items = await _safetyBriefQueryService.GetFeatureLsrsBySafetyBriefId(id);
                foreach (var item in items)
                {
                    await Delete(item);
                }
            }
        }

        public async Task ClearDown()
        {
            // Wipes all locally stored briefs and attachments. The LSR and image tables are
            // dropped before the brief table, and then all three are created again, images first.
            await _safetyBriefCommandService.DropFeatureLsrTable();
            await _safetyBriefCommandService.DropFeatureImageTable();
            await _safetyBriefCommandService.DropSafetyBriefTable();

            await _safetyBriefCommandService.CreateFeatureImageTable();
            await _safetyBriefCommandService.CreateFeatureLsrTable();
            await _safetyBriefCommandService.CreateSafetyBriefTable();
        }

        public async Task<bool> HasOutstandingChangesAsync()
        {
            // Outstanding changes are judged only by the query service's Any, so whatever that
            // query counts decides the answer.
            return await _safetyBriefQueryService.Any();
        }


    }
}
