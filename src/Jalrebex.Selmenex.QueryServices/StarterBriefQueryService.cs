/*
 * Reads starter briefs and their feature images and feature LSRs through the injected connection.
 * It can return a whole table, a single row by key, or child rows matched by ParentId. Each method
 * calls GetConnection() again and builds its query on Table<T>(). The class holds no state beyond
 * that connection, so its methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Core.QueryServices;
using Jalrebex.Selmenex.Domain.Sqlite;

namespace Jalrebex.Selmenex.QueryServices
{
    public class StarterBriefQueryService : IStarterBriefQueryService
    {
        private readonly IStarterBriefConnection _connection;
        
        public StarterBriefQueryService(IStarterBriefConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Returns every StarterBrief row with no filter applied, or an empty list when the table
        /// has none.
        /// </summary>
        public async Task<List<StarterBrief>> GetAllMyStarterBrief()
        {
            return await _connection.GetConnection().Table<StarterBrief>().ToListAsync();
        }

        /// <summary>
        /// When no row has this Id, FirstOrDefaultAsync yields the default value, so callers must
        /// check the result before using it.
        /// </summary>
        public async Task<StarterBrief> GetStarterBriefById(int id)
        {
            return await _connection.GetConnection().Table<StarterBrief>().Where(sb => sb.Id == id).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Child rows link back through ParentId, so the id here is a starter brief's Id and not a
        /// FeatureImage key; no match gives an empty list.
        /// </summary>
        public async Task<List<FeatureImage>> GetFeatureImagesByStarterBriefId(int id)
        {
            return await _connection.GetConnection().Table<FeatureImage>().Where(fi => fi.ParentId == id).ToListAsync();
        }

        public async Task<FeatureImage> GetImageByFeatureImageId(int id)
        {
            return await _connection.GetConnection().Table<FeatureImage>().Where(fi => fi.FeatureImageId == id).FirstOrDefaultAsync();
        }

        public async Task<List<FeatureLsr>> GetFeatureLsrsByStarterBriefId(int id)
        {
            return await _connection.GetConnection().Table<FeatureLsr>().Where(fi => fi.ParentId == id).ToListAsync();
        }

        public async Task<FeatureLsr> GetLsrByFeatureLsrId(int id)
        {
            return await _connection.GetConnection().Table<FeatureLsr>().Where(fi => fi.FeatureLsrId == id).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Derived from Count: 0 rows gives false, and 1 or more rows gives true.
        /// </summary>
        public async Task<bool> Any()
        {
            return await Count() > 0;
        }

        public async Task<int> Count()
        {
            return await _connection.GetConnection().Table<StarterBrief>().CountAsync();
        }
    }
}
