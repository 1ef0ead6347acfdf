/*
 * Mediates close call reads and writes, sending queries to the close call query service and
 * changes to the command service. Lists from GetAll, GetAllImagesByCC and GetAllFeatureLsrsPerCc
 * are never null: a null result becomes a list holding one blank entity. Deleting a close call
 * first deletes its hazard images and feature LSRs one by one, then the close call itself. The
 * IDataSync members check for outstanding data and reset the three tables.
 */
using System;
using System.Collections.Generic;
using Jalrebex.Selmenex.Core.CommandServices;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.QueryServices;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Domain.Sqlite;

namespace Jalrebex.Selmenex.Controllers
{
    public class CloseCallController : ICloseCallController, IDataSync
    {
        private readonly ICloseCallCommandService _closeCallCommandService;
        private readonly ICloseCallQueryService _closeCallQueryService;

        public CloseCallController(ICloseCallCommandService closeCallCommandService, ICloseCallQueryService closeCallQueryService)
        {
            _closeCallCommandService = closeCallCommandService;
            _closeCallQueryService = closeCallQueryService;
        }

        /// <summary>
        /// Ids of zero or below return null without querying. This differs from the list reads,
        /// which never return null.
        /// </summary>
        public async Task<CloseCall> GetById(int id)
        {
            if (id > 0)
            {
                return await _closeCallQueryService.GetCloseCallById(id);
            }

            return null;
        }

        /// <summary>
        /// Only a null result is swapped for a list with a single default CloseCall, so callers see
        /// one blank row. An empty list from the query is returned as is.
        /// </summary>
        public async Task<List<CloseCall>> GetAll()
        {
            var closeCallList = await _closeCallQueryService.GetAllMyCloseCalls();
             
            if (closeCallList == null)
            {
                closeCallList = new List<CloseCall>();
                closeCallList.Add(new CloseCall());
            } 

            return closeCallList;
        }

        public async Task<HazardImage> GetImage(int id)
        {
            if (!string.IsNullOrWhiteSpace(id.ToString()))
            {
                return await _closeCallQueryService.GetImageByHazardImageId(id);
            }

            return null;
        }

        /// <summary>
        /// A null result becomes a list holding one blank HazardImage, so the caller never needs a
        /// null check.
        /// </summary>
        public async Task<List<HazardImage>> GetAllImagesByCC(int id)
        {
            var imagesList = await _closeCallQueryService.GetHazardImagesByCloseCallId(id);
             
            if (imagesList == null)
            {
                imagesList = new List<HazardImage>();
                imagesList.Add(new HazardImage());
            }
             

            return imagesList;
        }

        public async Task<FeatureLsr> GetFeatureLsrById(int id)
        {
            if (!string.IsNullOrWhiteSpace(id.ToString()))
            {
                return await _closeCallQueryService.GetLsrByFeatureLsrId(id);
            }

            return null;
        }

        /// <summary>
        /// Uses the same single-blank-entry fallback, here with a default FeatureLsr.
        /// </summary>
        public async Task<List<FeatureLsr>> GetAllFeatureLsrsPerCc(int id)
        {
            var featureLsrList = await _closeCallQueryService.GetFeatureLsrsByCloseCallId(id);
             
            if (featureLsrList == null)
            {
                featureLsrList = new List<FeatureLsr>();
                featureLsrList.Add(new FeatureLsr());
            }
              

            return featureLsrList;
        }

        public async Task Add(CloseCall item)
        {
            if (item != null)
            {
                await _closeCallCommandService.AddCloseCall(item);
            }
        }

        public async Task Update(CloseCall item)
        {
            if (item != null)
            {
                await _closeCallCommandService.UpdateCloseCall(item);
            }
        }

        /// <summary>
        /// Images and LSRs are fetched by CloseCallId and removed through the single-item overloads
        /// before the parent. This leaves no child rows referring to a deleted close call.
        /// </summary>
        public async Task Delete(CloseCall item)
        {
            if (item != null)
            {
                var hazardImages = await _closeCallQueryService.GetHazardImagesByCloseCallId(item.CloseCallId);
                foreach (var image in hazardImages)
                {
                    await Delete(image);
                }

                var featureLsrs = await _closeCallQueryService.GetFeatureLsrsByCloseCallId(item.CloseCallId);
                foreach (var lsr in featureLsrs)
                {
                    await Delete(lsr);
                }

                await _closeCallCommandService.DeleteCloseCall(item);
            }
        }

        public async Task Add(HazardImage item)
        {
            if (item != null)
            {
                await _closeCallCommandService.AddHazardImage(item);
            }
        }

        public async Task Delete(HazardImage item)
        {
            if (item != null)
            {
                await _closeCallCommandService.DeleteHazardImage(item);
            }
        }

        public async Task Add(FeatureLsr item)
        {
            if (item != null)
            {
                await _closeCallCommandService.AddFeatureLsr(item);
            }
        }

        public async Task Delete(FeatureLsr item)
        {
            if (item != null)
            {
                await _closeCallCommandService.DeleteFeatureLsr(item);
            }
        }

        /// <summary>
        /// Removes only the LSRs linked to the close call id; the close call and its hazard images
        /// stay. Ids of zero or below are skipped.
        /// </summary>
        public async Task DeleteAllLsrsForParent(int id)
        {
            if (id > 0)
            {
                var entities = await _closeCallQueryService.GetFeatureLsrsByCloseCallId(id);
                foreach (var entity in entities)
                {
                    await Delete(entity);
                }
            }
        }
        /// <summary>
        /// Drops the LSR, hazard image and close call tables in that order, then recreates image,
        /// LSR and close call. All close call data is lost.
        /// </summary>
        public async Task ClearDown()
        {
            await _closeCallCommandService.DropFeatureLsrTable();
            await _closeCallCommandService.DropHazardImageTable();
            await _closeCallCommandService.DropCloseCallTable();
            await _closeCallCommandService.CreateHazardImageTable();
            await _closeCallCommandService.CreateFeatureLsrTable();
            await _closeCallCommandService.CreateCloseCallTable();
        }

        /// <summary>
        /// Delegates to the query service's Any; the result of that one call is the
        /// outstanding-changes answer.
        /// </summary>
        public async Task<bool> HasOutstandingChangesAsync()
        {
            return await _closeCallQueryService.Any();
        }
    }
}
