/*
 * Declares asynchronous reads of Config entries: all of them, one entry by string key, or only the
 * value string for a key.
 */
using System.Collections.Generic;
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.QueryServices
{
    /// <summary>
    /// Interface for Configs queryservice
    /// </summary>
    public interface IConfigQueryService
    {
        Task<List<Config>> GetAllConfigs();
        Task<Config> GetConfigByKey(string key);
        Task<string> GetConfigValueByKey(string key);
    }
}
