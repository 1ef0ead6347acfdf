/*
 * Answers whether any registered IDataSync service still has outstanding changes, resolving those
 * services from the container on first use and reusing them afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core.Controllers;
using Microsoft.Extensions.DependencyInjection;

namespace Jalrebex.Selmenex.Me
{
    public class MeController : IMeController
    {
        private readonly IServiceProvider _serviceProvider;
        /// <summary>
        /// Stays null until the first check, then holds the resolved list.
        /// </summary>
        private IEnumerable<IDataSync> _dataSyncItems;

        public MeController(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public async Task<bool> IHaveFeaturesToSyncAsync()
        {
            if (_dataSyncItems == null)
            {
                // ToList fixes the resolved set, so later calls reuse these instances rather than
                // resolving again.
                _dataSyncItems = _serviceProvider.GetServices<IDataSync>().ToList();
            }

            foreach (var dataSync in _dataSyncItems)
            {
                // Services are awaited one at a time and the loop stops at the first true, so
                // later services are not asked; with none registered the result is false.
                if (await dataSync.HasOutstandingChangesAsync())
                {
                    return true;
                }
            }

            return false;
        }
    }
}
