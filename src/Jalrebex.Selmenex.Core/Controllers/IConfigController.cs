using System.Collections.Generic;
using Jalrebex.Selmenex.Domain.Sqlite;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.Controllers
{
    /// <summary>
    /// Interface for Configs
    /// <para>
    /// The interface has some additional methods that makes it easier to handle the data 
    /// and to set and get data independently of key-value storage.
    /// <list type="">
    /// <see cref="GetValue(string)"/>
    /// <see cref="SetValue(string, string)"/>
    /// </list>
    /// </para>
    /// </summary>
    public interface IConfigController
    {
        Task<List<Config>> GetAll();
        /// <summary>
        /// Reads one setting by key, so callers need not handle Config rows directly.
        /// </summary>
        Task<string> GetValue(string key);
        /// <summary>
        /// Add and SetValue are kept apart; whether SetValue creates a missing key is left to the
        /// implementation.
        /// </summary>
        Task Add(string key, string value);
        Task SetValue(string key, string value);
        /// <summary>
        /// Removes every stored setting.
        /// </summary>
        Task ClearDown();
    }
}
