/*
 * Reads profile rows from the store behind the profile connection. GetProfile returns whichever
 * row the table yields first, with no filter or ordering. The other lookups select by Id or
 * UserName and return null when nothing matches, while GetProfileItems returns every row.
 */
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.QueryServices
{
    public class ProfileQueryService : Core.QueryServices.IProfileQueryService
    {
        private readonly IProfileConnection _connection;

        public ProfileQueryService(IProfileConnection connection)
        {
            _connection = connection;
        }

        public async Task<Domain.Sqlite.Profile> GetProfile()
        {
            return await _connection.GetConnection().Table<Domain.Sqlite.Profile>().FirstOrDefaultAsync();
        }

        public async Task<Domain.Sqlite.Profile> GetProfileItemById(int id)
        {
            return await _connection.GetConnection().Table<Domain.Sqlite.Profile>().FirstOrDefaultAsync(p => p.Id == id);
        }

        /// <summary>
        /// Matches UserName exactly. When several rows share a username, the first one the query
        /// yields is returned.
        /// </summary>
        public async Task<Domain.Sqlite.Profile> GetProfileItemByUsername(string username)
        {
            return await _connection.GetConnection().Table<Domain.Sqlite.Profile>().FirstOrDefaultAsync(p => p.UserName == username);
        }

        public async Task<List<Domain.Sqlite.Profile>> GetProfileItems()
        {
            return await _connection.GetConnection().Table<Domain.Sqlite.Profile>().ToListAsync();
        }
    }
}
