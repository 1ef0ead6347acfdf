/*
 * Reads close calls, their hazard images and their feature LSR rows from the table store behind
 * the close call connection. Every method fetches the store from the connection and runs a single
 * table query. Lists hold all matching rows, and single lookups give the first match or null.
 * Hazard images link to a close call through CloseCallId and feature LSR rows link through
 * ParentId, while Any relies on Count.
 */
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.QueryServices
{
    public class CloseCallQueryService : ICloseCallQueryService
    {
        private readonly ICloseCallConnection _connection;

        public CloseCallQueryService(ICloseCallConnection connection)
        {
            _connection = connection;
        }

        #region Close Call

        public async Task<List<Domain.Sqlite.CloseCall>> GetAllMyCloseCalls()
        {
            return await _connection.GetConnection().Table<Domain.Sqlite.CloseCall>().ToListAsync();
        }

        public async Task<Domain.Sqlite.CloseCall> GetCloseCallById(int id)
        {
            return await _connection.GetConnection().Table<Domain.Sqlite.CloseCall>()
                                        .Where(cc => cc.CloseCallId == id)
                                        .FirstOrDefaultAsync();
        }

        public async Task<List<HazardImage>> GetHazardImagesByCloseCallId(int id)
        {
            return await _connection.GetConnection().Table<HazardImage>()
                                               .Where(hi => hi.CloseCallId == id)
                                               .ToListAsync();
        }

        /// <summary>
        /// Matches the image's own HazardImageId, so passing a close call id here finds an
        /// unrelated row or null.
        /// </summary>
        public async Task<HazardImage> GetImageByHazardImageId(int id)
        {
            return await _connection.GetConnection().Table<HazardImage>()
                                               .Where(hi => hi.HazardImageId == id)
                                               .FirstOrDefaultAsync();
        }

        /// <summary>
        /// ParentId is compared with the close call id here. An id with no linked rows gives an
        /// empty list.
        /// </summary>
        public async Task<List<FeatureLsr>> GetFeatureLsrsByCloseCallId(int id)
        {
            return await _connection.GetConnection().Table<FeatureLsr>()
                                               .Where(fi => fi.ParentId == id)
                                               .ToListAsync();
        }

        public async Task<FeatureLsr> GetLsrByFeatureLsrId(int id)
        {
            return await _connection.GetConnection().Table<FeatureLsr>()
                                               .Where(fi => fi.FeatureLsrId == id)
                                               .FirstOrDefaultAsync();
        }

        #endregion Close Call

        #region Commons

        /// <summary>
        /// True when at least one close call row exists. It is computed as the full table count
        /// being above zero.
        /// </summary>
        public async Task<bool> Any()
        {
            return await Count() > 0;
        }

        public async Task<int> Count()
        {
            return await _connection.GetConnection().Table<Domain.Sqlite.CloseCall>().CountAsync();
        }

        #endregion
    }
}
