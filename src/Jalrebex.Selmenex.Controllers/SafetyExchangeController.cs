/*
 * Handles safety exchanges together with their behaviours and feature images, sending writes to a
 * command service and reads to a query service. Every add, update and delete ignores null items.
 * List reads replace a null result with a one-element list holding a default object, while the
 * header lookup falls back to an empty list. Deleting an exchange cascades through the single-item
 * Delete overloads, removing its images and behaviours before the exchange itself, and ClearDown
 * drops and recreates the three tables. Only behaviour updates log a failure, through the injected
 * logger.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core.CommandServices;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Core.QueryServices;
using Jalrebex.Selmenex.Domain.Sqlite;
using Microsoft.Extensions.Logging;

namespace Jalrebex.Selmenex.Controllers
{
    public class SafetyExchangeController : ISafetyExchangeController, IDataSync
    {
        private readonly ISafetyExchangeCommandService _safetyExchangeCommandService;
        private readonly ISafetyExchangeQueryService _safetyExchangeQueryService;
        /// <summary>
        /// Used only by the behaviour update, to record a failure before it is rethrown.
        /// </summary>
        private readonly ILogger _logger;

        public SafetyExchangeController(ISafetyExchangeCommandService safetyExchangeCommandService, ISafetyExchangeQueryService safetyExchangeQueryService, ILogger logger)
        {
            _safetyExchangeCommandService = safetyExchangeCommandService;
            _safetyExchangeQueryService = safetyExchangeQueryService;
            _logger = logger;
        }


        public async Task Add(SafetyExchange item)
        {
            if (item != null)
                await _safetyExchangeCommandService.AddSafetyExchange(item);
        }

        public async Task Add(SafetyExchangeBehaviour item)
        {
            if (item != null)
                await _safetyExchangeCommandService.AddSafetyExchangeBehaviour(item);
        }

        public async Task Add(FeatureImage item)
        {
            if (item != null)
                await _safetyExchangeCommandService.AddFeatureImage(item);
        }

        public async Task ClearDown()
        {
            // Drops the image, behaviour and exchange tables in that order, then creates them
            // again in the same order, discarding all stored exchange data.
            await _safetyExchangeCommandService.DropFeatureImageTable();
            await _safetyExchangeCommandService.DropSafetyExchangeBehaviourTable();
            await _safetyExchangeCommandService.DropSafetyExchangeTable();

            await _safetyExchangeCommandService.CreateFeatureImageTable();
            await _safetyExchangeCommandService.CreateSafetyExchangeBehaviourTable();
            await _safetyExchangeCommandService.CreateSafetyExchangeTable();
        }

        public async Task Delete(SafetyExchange item)
        {
            if (item != null)
            {
                // Children are looked up by item.SafetyExchangeId. Images are deleted first, then
                // behaviours, and the exchange row last.
                var images = await _safetyExchangeQueryService.GetFeatureImagesBySafetyExchangeId(item.SafetyExchangeId);
                foreach (var image in images)
                {
                    await Delete(image);
                }
                var behaviours = await _safetyExchangeQueryService.GetSafetyExchangeBehavioursBySafetyExchangeId(item.SafetyExchangeId);
                foreach (var behaviour in behaviours)
                {
                    await Delete(behaviour);
                }
                await _safetyExchangeCommandService.DeleteSafetyExchange(item);
            }
        }
        public async Task Delete(SafetyExchangeBehaviour item)
        {
            if (item != null)
                await _safetyExchangeCommandService.DeleteSafetyExchangeBehaviour(item);
        }
        public async Task Delete(FeatureImage item)
        {
            if (item != null)
                await _safetyExchangeCommandService.DeleteFeatureImage(item);
        }

        public async Task<List<SafetyExchange>> GetAll()
        {
            var items = await _safetyExchangeQueryService.GetAllMySafetyExchanges();
            if (items == null)
            {
                items = new List<SafetyExchange>();
                items.Add(new SafetyExchange());
            }
            return items;
        }

        public async Task<List<SafetyExchange>> GetAllToAdd()
        {
            // Reads the query service's separate to-add list and replaces a null result the same
            // way GetAll does.
            var items = await _safetyExchangeQueryService.GetAllMySafetyExchangesToAdd();
            if (items == null)
            {
                items = new List<SafetyExchange>();
                items.Add(new SafetyExchange());
            }
            return items;
        }

        /// <summary>
        /// An unknown id gives a new default SafetyExchange instead of null.
        /// </summary>
        public async Task<SafetyExchange> GetById(int id)
        {
            return await _safetyExchangeQueryService.GetSafetyExchangeById(id) ?? new SafetyExchange();
        }

        public async Task<List<int>> GetHeadersById(int id)
        {
            // Unlike the other list reads, a null result becomes an empty list of ints with no
            // placeholder element.
            return await _safetyExchangeQueryService.GetBehaviourHeadersForSafetyExchange(id) ?? new List<int>();
        }

        public async Task<List<SafetyExchangeBehaviour>> GetSafetyExchangeBehavioursById(int id)
        {
            var items = await _safetyExchangeQueryService.GetSafetyExchangeBehavioursBySafetyExchangeId(id);
            if (items == null)
            {
                items = new List<SafetyExchangeBehaviour>();
                items.Add(new SafetyExchangeBehaviour());
            }
            return items;
        }
        public async Task<List<SafetyExchangeBehaviour>> GetSafetyExchangeBehavioursByIdAndTypeId(int id, int typeId)
        {
            // Filters by both the exchange id and the behaviour type id. A null result still
            // yields one default behaviour rather than an empty list.
            var items = await _safetyExchangeQueryService.GetSafetyExchangeBehavioursBySafetyExchangeIdAndTypeId(id, typeId);
            if (items == null)
            {
                items = new List<SafetyExchangeBehaviour>();
                items.Add(new SafetyExchangeBehaviour());
            }
            return items;
        }

        public async Task Update(SafetyExchange item)
        {
            if (item != null)
                await _safetyExchangeCommandService.UpdateSafetyExchange(item);
        }
        
        /// <summary>
        /// A failure is logged and passed on to the caller.
        /// </summary>
        public async Task Update(SafetyExchangeBehaviour item)
        {
            if (item != null)
            {
                try
                {
                    // The catch covers only the command call. The exception is logged with its
                    // details, and the bare throw rethrows it with its original stack trace.
                    await _safetyExchangeCommandService.UpdateSafetyExchangeBehaviour(item);
                }
                catch(Exception ex)
                {
                    _logger.LogError(ex, "Update Fail with exception");
                    throw;
                }
            }
        }

        public async Task DeleteAllSafetyExchangeBehaviours(int id)
        {
            // Every behaviour of the exchange is deleted one at a time, and the exchange and its
            // images stay in place. Unlike the brief controller's LSR clear-out, there is no check
            // on the id.
            var items = await _safetyExchangeQueryService.GetSafetyExchangeBehavioursBySafetyExchangeId(id);
            foreach (var behaviour in items)
            {
                await Delete(behaviour);
            }
        }

        public async Task<bool> HasOutstandingChangesAsync()
        {
            // Pending changes are whatever the query service's Any reports.
            return await _safetyExchangeQueryService.Any();
        }
        public async Task<List<FeatureImage>> GetAllFeatureImagesBySE(int id)
        {
            // Uses the same null fallback as the other list reads: a new list holding one default
            // FeatureImage.
            var items = await _safetyExchangeQueryService.GetFeatureImagesBySafetyExchangeId(id);
            if (items == null)
            {
                items = new List<FeatureImage>();
                items.Add(new FeatureImage());
            }
            return items;
        }
    }
}
