/*
 * Reads key/value configuration rows from the store behind the config connection.
 * GetConfigValueByKey builds on GetConfigByKey and folds a missing row and an empty or null value
 * into the same "-1" result.
 */
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.QueryServices
{
    public class ConfigQueryService : Core.QueryServices.IConfigQueryService
    {
        private readonly IConfigConnection _connection;

        public ConfigQueryService(IConfigConnection connection)
        {
            _connection = connection;
        }

        public async Task<List<Config>> GetAllConfigs()
        {
            return await _connection.GetConnection().Table<Config>().ToListAsync();
        }

        public async Task<Config> GetConfigByKey(string key)
        {
            return await _connection.GetConnection().Table<Config>().Where(c => c.Key == key).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Callers cannot tell a missing key from a blank value: a row whose Value is "" gives
        /// "-1", the same as no row at all. Any other stored value comes back unchanged.
        /// </summary>
        public async Task<string> GetConfigValueByKey(string key)
        {
            var config = await GetConfigByKey(key);
            if (config == null)
            {
                return "-1";
            }
            return string.IsNullOrEmpty(config.Value) ? "-1" : config.Value;
        }
    }
}
