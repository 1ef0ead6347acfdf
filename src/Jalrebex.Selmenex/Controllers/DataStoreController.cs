/*
 * Hands the platform's data-storage service a fixed list of database file names so it can update
 * the stored databases from the installed ones. The controller keeps no state beyond the injected
 * logger; each call to UpdateStoredFromInstalled builds a fresh list and passes it straight on.
 */
using System.Collections.Generic;
using System.Net.Http;
using Jalrebex.Selmenex.URIWrappers;
using Xamarin.Forms;
using Newtonsoft.Json;
using Jalrebex.Selmenex.DependancyInterfaces;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Structures;
using Jalrebex.Selmenex.AppCentreAnalytics;
using Jalrebex.Selmenex.Helpers;
using Jalrebex.Selmenex.Services;
using Microsoft.Extensions.Logging;

namespace Jalrebex.Selmenex.Controllers
{
    public class DataStoreController : IDataStoreController
    {
        private ILogger _logger;

        public DataStoreController(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Returns twelve file names in a fixed order; each string is passed on exactly as written,
        /// so adding a database means adding its name here.
        /// </summary>
        private IEnumerable<string> BuildStaticList()
        {
            return new List<string>
            {
                "Profile1.db",
                "CloseCalls4.db",
                "Config.db",
                "SafetyConversations2.db",
                "DustAssessments2.db",
                "SafetyInspections2.db",
                "BestPractice4.db",
                "VehicleInspections1.db",
                "Innovation1.db",
                "SafetyBrief3.db",
                "StarterBrief2.db",
                "SafetyExchange2.db"
            };
        }

        /// <summary>
        /// DependencyService.Get resolves the implementation registered with Xamarin.Forms; if none
        /// is registered it yields null and this call throws.
        /// </summary>
        public void UpdateStoredFromInstalled()
        {
            DependencyService.Get<Jalrebex.Selmenex.DependancyInterfaces.IDataStorage>().UpdateStoredFromInstalled(BuildStaticList());
        }
    }
}
