/*
 * Mediates between callers and the best practice store, sending reads to the query service and
 * writes to the command service, each wrapped with null handling. List reads never return null: a
 * null result becomes a list holding one blank entity. Single reads by id return a blank entity
 * instead of null. Deleting a best practice first removes its feature images and feature LSRs
 * through the single-item Delete overloads, then the parent itself. As an IDataSync it reports
 * outstanding changes and can reset its three tables with ClearDown.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core.CommandServices;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.QueryServices;

namespace Jalrebex.Selmenex.Controllers
{
    public class BestPracticeController : IBestPracticeController, IDataSync
    {
        private readonly IBestPracticeCommandService _bestPracticeCommandService;
        private readonly IBestPracticeQueryService _bestPracticeQueryService;

        public BestPracticeController(IBestPracticeCommandService bestPracticeCommandService, IBestPracticeQueryService bestPracticeQueryService)
        {
            _bestPracticeCommandService = bestPracticeCommandService;
            _bestPracticeQueryService = bestPracticeQueryService;
        }

        /// <summary>
        /// When the query yields null, the caller gets a list with one default BestPractice, so a
        /// consumer always has at least one row to show. An empty list from the query is passed
        /// through unchanged.
        /// </summary>
        public async Task<List<BestPractice>> GetAll()
        {
            var bestPractices = await _bestPracticeQueryService.GetAllMyBestPractice();

            if (bestPractices == null)
            {
                bestPractices = new List<BestPractice>();
                bestPractices.Add(new BestPractice());
            }

            return bestPractices;
        }

        public async Task<BestPractice> GetById(int id)
        {
            var bestPractice = await _bestPracticeQueryService.GetBestPracticeById(id);
            // Falls back to a new BestPractice, so callers must recognise a missing record by its
            // default field values rather than by null.
            return bestPractice ?? new BestPractice();
        }

        /// <summary>
        /// Uses the same fallback as GetAll: a null query result becomes a list holding one blank
        /// FeatureImage.
        /// </summary>
        public async Task<List<FeatureImage>> GetAllFeatureImagesPerBP(int id)
        {
            var featureImages = await _bestPracticeQueryService.GetFeatureImagesByBestPracticeId(id);

            if (featureImages == null)
            {
                featureImages = new List<FeatureImage>();
                featureImages.Add(new FeatureImage());
            }

            return featureImages;
        }

        public async Task<FeatureImage> GetFeatureImageById(int id)
        {
            if (!string.IsNullOrWhiteSpace(id.ToString()))
            {
                return await _bestPracticeQueryService.GetImageByFeatureImageId(id);
            }

            return null;
        }

        public async Task<FeatureLsr> GetFeatureLsrById(int id)
        {
            if (!string.IsNullOrWhiteSpace(id.ToString()))
            {
                return await _bestPracticeQueryService.GetLsrByFeatureLsrId(id);
            }

            return null;
        }

        /// <summary>
        /// A null query result becomes a single blank FeatureLsr, so callers iterating for display
        /// always get one entry.
        /// </summary>
        public async Task<List<FeatureLsr>> GetAllFeatureLsrsPerBp(int id)
        {
            var featureLsrList = await _bestPracticeQueryService.GetFeatureLsrsByBestPracticeId(id);

            if (featureLsrList == null)
            {
                featureLsrList = new List<FeatureLsr>();
                featureLsrList.Add(new FeatureLsr());
            }

            return featureLsrList;
        }

        public async Task Update(BestPractice item)
        {
            if (item != null)
            {
                await _bestPracticeCommandService.UpdateBestPractice(item);
            }
        }

        public async Task Add(BestPractice item)
        {
            if (item != null)
            {
                await _bestPracticeCommandService.AddBestPractice(item);
            }
        }

        /// <summary>
        /// Children are removed before the parent, so no feature image or LSR rows are left
        /// pointing at the deleted BestPracticeId. Each child goes through Delete(FeatureImage) or
        /// Delete(FeatureLsr), which skip null items.
        /// </summary>
        public async Task Delete(BestPractice item)
        {
            if (item != null)
            {
                var featureImages =
                    await _bestPracticeQueryService.GetFeatureImagesByBestPracticeId(item.BestPracticeId);
                foreach (var image in featureImages)
                {
                    await Delete(image);
                }

                var featureLsrs = await _bestPracticeQueryService.GetFeatureLsrsByBestPracticeId(item.BestPracticeId);
                foreach (var lsr in featureLsrs)
                {
                    await Delete(lsr);
                }

                await _bestPracticeCommandService.DeleteBestPractice(item);
            }
        }

        public async Task Add(FeatureImage item)
        {
            if (item != null)
            {
                await _bestPracticeCommandService.AddFeatureImage(item);
            }
        }

        public async Task Delete(FeatureImage item)
        {
            if (item != null)
            {
                await _bestPracticeCommandService.DeleteFeatureImage(item);
            }
        }

        public async Task Add(FeatureLsr item)
        {
            if (item != null)
            {
                await _bestPracticeCommandService.AddFeatureLsr(item);
            }
        }

        public async Task Delete(FeatureLsr item)
        {
            if (item != null)
            {
                await _bestPracticeCommandService.DeleteFeatureLsr(item);
            }
        }

        /// <summary>
        /// Only positive ids are looked up; zero or negative ids do nothing. Unlike
        /// Delete(BestPractice), the parent row and its feature images are kept.
        /// </summary>
        public async Task DeleteAllLsrsForParent(int id)
        {
            if (id > 0)
            {
                var entities = await _bestPracticeQueryService.GetFeatureLsrsByBestPracticeId(id);
                foreach (var entity in entities)
                {
                    await Delete(entity);
                }
            }
        }

        /// <summary>
        /// Drops the LSR, image and best practice tables in that order, then recreates image, LSR
        /// and best practice. Every best practice record and its children are gone afterwards.
        /// </summary>
        public async Task ClearDown()
        {
            await _bestPracticeCommandService.DropFeatureLsrTable();
            await _bestPracticeCommandService.DropFeatureImageTable();
            await _bestPracticeCommandService.DropBestPracticeTable();
            await _bestPracticeCommandService.CreateFeatureImageTable();
            await _bestPracticeCommandService.CreateFeatureLsrTable();
            await _bestPracticeCommandService.CreateBestPracticeTable();
        }

        /// <summary>
        /// Delegates to the query service's Any, so the sync check is that single call's answer.
        /// </summary>
        public async Task<bool> HasOutstandingChangesAsync()
        {
            return await _bestPracticeQueryService.Any();
        }
    }
}
