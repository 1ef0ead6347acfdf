/*
 * Reads innovation rows from the store behind the innovation connection: all of them, one by
 * InnovationId, or a count. Any is true when the count is above zero, so it runs a full count
 * query.
 */
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.QueryServices
{
    public class InnovationQueryService : Core.QueryServices.IInnovationQueryService
    {
        private readonly IInnovationConnection _connection;

        public InnovationQueryService(IInnovationConnection connection)
        {
            _connection = connection;
        }

        #region Innovation

        public async Task<List<Innovation>> GetAllMyInnovations()
        {
            return await _connection.GetConnection().Table<Innovation>().ToListAsync();
        }

        /// <summary>
        /// Returns the first row with that InnovationId, or null when no row has it, so callers
        /// must check the result before using it.
        /// </summary>
        public async Task<Innovation> GetInnovationById(int id)
        {
            return await _connection.GetConnection().Table<Innovation>()
                                        .Where(inno => inno.InnovationId == id)
                                        .FirstOrDefaultAsync();
        }

        #endregion Innovation

        #region Commons

        public async Task<bool> Any()
        {
            return await Count() > 0;
        }

        public async Task<int> Count()
        {
            return await _connection.GetConnection().Table<Innovation>().CountAsync();
        }

        #endregion
    }
}
