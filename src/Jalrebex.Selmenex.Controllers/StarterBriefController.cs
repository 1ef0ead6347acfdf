/*
 * Routes starter brief work to a command service for writes and a query service for reads,
 * covering briefs, their feature images and their feature LSR records. Add, Update and Delete skip
 * a null item. Deleting a brief first removes the images and LSRs the query service finds for its
 * Id, then the brief itself. Most read methods replace a null result with a blank object or a
 * one-item list, but the two single-feature lookups return the query result unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core.CommandServices;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Core.QueryServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Dto;

namespace Jalrebex.Selmenex.Controllers
{
    public class StarterBriefController : IStarterBriefController, IDataSync
    {
        private readonly IStarterBriefCommandService _starterBriefCommandService;
        private readonly IStarterBriefQueryService _starterBriefQueryService;

        public StarterBriefController(IStarterBriefCommandService starterBriefCommandService,
            IStarterBriefQueryService starterBriefQueryService)
        {
            _starterBriefCommandService = starterBriefCommandService;
            _starterBriefQueryService = starterBriefQueryService;
        }

        /// <summary>
        /// On a null query result the list holds one default StarterBrief, so its Count is 1 rather
        /// than 0.
        /// </summary>
        public async Task<List<StarterBrief>> GetAll()
        {
            var toReturn = await _starterBriefQueryService.GetAllMyStarterBrief().ConfigureAwait(false);
            if (toReturn == null)
            {
                toReturn = new List<StarterBrief>();
                toReturn.Add(new StarterBrief());
            }   

            return toReturn;
        }

        /// <summary>
        /// A missing brief comes back as a new StarterBrief with default values, not null.
        /// </summary>
        public async Task<StarterBrief> GetById(int id)
        {
            var toReturn = await _starterBriefQueryService.GetStarterBriefById(id).ConfigureAwait(false);
            if (toReturn == null)
                toReturn = new StarterBrief();

            return toReturn;
        }

        /// <summary>
        /// The id is the parent brief's Id. On a null result the list holds one blank FeatureImage.
        /// </summary>
        public async Task<List<FeatureImage>> GetAllFeatureImagesPerSb(int id)
        {
            var toReturn = await _starterBriefQueryService.GetFeatureImagesByStarterBriefId(id).ConfigureAwait(false);
            if (toReturn == null)
            {
                toReturn = new List<FeatureImage>();
                toReturn.Add(new FeatureImage());
            }   
                
            return toReturn;
        }

        /// <summary>
        /// The query result is returned as is, with no placeholder object substituted as GetById
        /// does.
        /// </summary>
        public async Task<FeatureLsr> GetFeatureLsrById(int id)
        {
            if (!string.IsNullOrWhiteSpace(id.ToString()))
            {
                return await _starterBriefQueryService.GetLsrByFeatureLsrId(id).ConfigureAwait(false);
            }
            else
                return null;
        }

        /// <summary>
        /// On a null result the caller gets a list holding one blank FeatureLsr.
        /// </summary>
        public async Task<List<FeatureLsr>> GetAllFeatureLsrsPerSb(int id)
        {
            var toReturn = await _starterBriefQueryService.GetFeatureLsrsByStarterBriefId(id).ConfigureAwait(false);
            if (toReturn == null)
            {
                toReturn = new List<FeatureLsr>();
                toReturn.Add(new FeatureLsr());
            }   
                
            return toReturn;
        }

        /// <summary>
        /// As with GetFeatureLsrById, the query result is passed back without a fallback object.
        /// </summary>
        public async Task<FeatureImage> GetFeatureImageById(int id)
        {
            if (!string.IsNullOrWhiteSpace(id.ToString()))
            {
                return await _starterBriefQueryService.GetImageByFeatureImageId(id).ConfigureAwait(false);
            }
            else
                return null;
        }

        public async Task Update(StarterBrief item)
        {
            if (item != null)
                await _starterBriefCommandService.UpdateStarterBrief(item).ConfigureAwait(false);
        }

        public async Task Add(StarterBrief item)
        {
            if (item != null)
                await _starterBriefCommandService.AddStarterBrief(item).ConfigureAwait(false);
        }

        /// <summary>
        /// Images and LSRs keyed to item.Id are removed one at a time before the brief, and each
        /// delete is awaited in turn. Both loops expect non-null lists from the query service.
        /// </summary>
        public async Task Delete(StarterBrief item)
        {
            if (item != null)
            {
                //first delete all images and lsr's
                var images = await _starterBriefQueryService.GetFeatureImagesByStarterBriefId(item.Id)
                    .ConfigureAwait(false);
                foreach (var image in images)
                {
                    await Delete(image).ConfigureAwait(false);
                }

                var lsrs = await _starterBriefQueryService.GetFeatureLsrsByStarterBriefId(item.Id)
                    .ConfigureAwait(false);
                foreach (var lsr in lsrs)
                {
                    await Delete(lsr).ConfigureAwait(false);
                }
                
                //delete self
                await _starterBriefCommandService.DeleteStarterBrief(item).ConfigureAwait(false);
            }
        }

        public async Task Add(FeatureImage item)
        {
            if (item != null)
                await _starterBriefCommandService.AddFeatureImage(item).ConfigureAwait(false);
        }

        public async Task Delete(FeatureImage item)
        {
            if (item != null)
                await _starterBriefCommandService.DeleteFeatureImage(item).ConfigureAwait(false);
        }

        /// <summary>
        /// Only an id above zero does anything, so 0 or -5 returns at once. It removes the brief's
        /// LSRs only and leaves the brief and its images in place.
        /// </summary>
        public async Task DeleteAllLsrsForParent(int id)
        {
            if (id > 0)
            {
                var featureLsrs = await _starterBriefQueryService.GetFeatureLsrsByStarterBriefId(id).ConfigureAwait(false);
                foreach (var lsr in featureLsrs)
                {
                    await Delete(lsr).ConfigureAwait(false);
                }
            }
        }

        public async Task Add(FeatureLsr item)
        {
            if (item != null)
                await _starterBriefCommandService.AddFeatureLsr(item).ConfigureAwait(false);
        }

        public async Task Delete(FeatureLsr item)
        {
            if (item != null)
                await _starterBriefCommandService.DeleteFeatureLsr(item).ConfigureAwait(false);
        }

        /// <summary>
        /// Drops the LSR, image and brief tables in that order, then creates image, LSR and brief,
        /// so the create order differs from the drop order. Every stored row is lost, and each step
        /// is awaited before the next.
        /// </summary>
        public async Task ClearDown()
        {
            await _starterBriefCommandService.DropFeatureLsrTable().ConfigureAwait(false);
            await _starterBriefCommandService.DropFeatureImageTable().ConfigureAwait(false);
            await _starterBriefCommandService.DropStarterBriefTable().ConfigureAwait(false);
            await _starterBriefCommandService.CreateFeatureImageTable().ConfigureAwait(false);
            await _starterBriefCommandService.CreateFeatureLsrTable().ConfigureAwait(false);
            await _starterBriefCommandService.CreateStarterBriefTable().ConfigureAwait(false);
        }

        /// <summary>
        /// Returns whatever the query service's Any reports.
        /// </summary>
        public async Task<bool> HasOutstandingChangesAsync()
        {
            return await _starterBriefQueryService.Any().ConfigureAwait(false);
        }
    }
}
