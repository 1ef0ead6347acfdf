/*
 * Stores string settings by key on top of a config table, reading through the query service and
 * writing through the command service. GetValue, Add and SetValue each look the key up first and
 * insert a new row when it is absent. As a result, a key that is read before it is set ends up
 * stored with an empty value. ClearDown drops and recreates the table.
 */
using Jalrebex.Selmenex.Core.CommandServices;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Core.QueryServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Controllers
{
    public class ConfigController : IConfigController
    {
        private readonly IConfigCommandService _configCommandService;
        private readonly IConfigQueryService _configQueryService;

        public ConfigController(IConfigCommandService configCommandService, IConfigQueryService configQueryService)
        {
            _configCommandService = configCommandService;
            _configQueryService = configQueryService;
        }

        public async Task<List<Config>> GetAll()
        {
            var response = await _configQueryService.GetAllConfigs();
            if (response == null)
            {
                response = new List<Config>();
                response.Add(new Config());
            }

            return response;
        }

        /// <summary>
        /// Returns "-1" for a missing key and for a stored null or empty value. A missing key is
        /// also inserted with an empty value, so a second read finds that row and still returns
        /// "-1".
        /// </summary>
        public async Task<string> GetValue(string key)
        {
            var config = await _configQueryService.GetConfigByKey(key);
            if (config == null)
            {
                await _configCommandService.AddConfig(new Config
                {
                    Key = key,
                    Value = string.Empty
                });

                return "-1";
            }

            return string.IsNullOrEmpty(config.Value) ? "-1" : config.Value;
        }


        /// <summary>
        /// Works as an upsert: it inserts when the key is absent, and otherwise overwrites the
        /// stored value and updates the row.
        /// </summary>
        public async Task Add(string key, string value)
        {
            var config = await _configQueryService.GetConfigByKey(key);
            if (config == null)
            {
                await _configCommandService.AddConfig(new Config
                {
                    Key = key,
                    Value = value
                });
            }
            else
            {
                config.Value = value;
                await _configCommandService.UpdateConfig(config);
            }
        }

        public async Task SetValue(string key, string value)
        {
            var config = await _configQueryService.GetConfigByKey(key);
            if (config == null)
            {
                await _configCommandService.AddConfig(new Config
                {
                    Key = key,
                    Value = value
                });
            }

            // Re-reading after a possible insert gives a stored row to update in both cases. A new
            // key is therefore written by an insert followed by an update carrying the same value.
            config = await _configQueryService.GetConfigByKey(key);
            config.Value = value;
            await _configCommandService.UpdateConfig(config);
        }

        public async Task ClearDown()
        {
            await _configCommandService.DropConfigTable();
            await _configCommandService.CreateConfigTable();
        }
    }
}
