/*
 * Reads reference data for safety behaviours from query services and maps it into model objects:
 * behaviour types, life-saving rules, and headers with their configured items. Each public method
 * fetches every row of one kind and passes each entity through a static factory that copies its
 * identity as an int and its description. Headers take an extra step. For each header, Build asks
 * the configuration query service for the relationships on the header's left side, and their count
 * decides whether the header carries a list of items or a single configuration id.
 */
using System.Collections.Generic;
using System.Linq;
using Jalrebex.Selmenex.Core;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Core.QueryServices;
using Jalrebex.Selmenex.Domain;
using Jalrebex.Selmenex.Domain.Model;

namespace Jalrebex.Selmenex.Controllers
{
    public class SafetyBehaviourController : ISafetyBehaviourController
    {
        private readonly ISafetyBehaviourConfigurationQueryService _safetyBehaviourConfigurationQueryService;
        private readonly ISafetyBehaviourHeaderQueryService _safetyBehaviourHeaderQueryService;
        private ISafetyBehaviourItemQueryService _safetyBehaviourItemQueryService;
        private readonly ILifeSavingRulesQueryService _lifeSavingRulesQueryService;
        private readonly IBehaviourTypeQueryService _behaviourTypeQueryService;

        public SafetyBehaviourController(ISafetyBehaviourConfigurationQueryService safetyBehaviourConfigurationQueryService, ISafetyBehaviourHeaderQueryService safetyBehaviourHeaderQueryService, ISafetyBehaviourItemQueryService safetyBehaviourItemQueryService, ILifeSavingRulesQueryService lifeSavingRulesQueryService, IBehaviourTypeQueryService behaviourTypeQueryService)
        {
            _safetyBehaviourConfigurationQueryService = safetyBehaviourConfigurationQueryService;
            _safetyBehaviourHeaderQueryService = safetyBehaviourHeaderQueryService;
            _safetyBehaviourItemQueryService = safetyBehaviourItemQueryService;
            _lifeSavingRulesQueryService = lifeSavingRulesQueryService;
            _behaviourTypeQueryService = behaviourTypeQueryService;
        }

        public IEnumerable<BehaviourType> GetBehaviourTypes()
        {
            var items = _behaviourTypeQueryService.GetAll();
            return items.Select(CreateBehaviourType).ToList();
        }

        public IEnumerable<LsrItem> GetLifeSavingRules()
        {
            var items = _lifeSavingRulesQueryService.GetAll();
            return items.Select(CreateLsrItem).ToList();
        }



        public IEnumerable<SafetyBehaviourHeader> GetSafetyBehaviourHeaders()
        {
            var headers = _safetyBehaviourHeaderQueryService.GetAll();

            // Unlike the other getters, no ToList is applied here. Build, and with it one
            // configuration query per header, runs again each time the result is enumerated.
            return headers.Select(p => Build(_safetyBehaviourConfigurationQueryService, p));
        }

        /// <summary>
        /// The relationship count picks the shape. With three relationships, Items holds three
        /// entries built from each relationship's Right entity and ConfigId stays 0. With exactly
        /// one, Items is empty and ConfigId is that relationship's own id. With none, Items is
        /// empty and ConfigId is 0.
        /// </summary>
        private static SafetyBehaviourHeader Build(ISafetyBehaviourConfigurationQueryService queryService, IDescribedEntity p)
        {
            // The list is materialised once, so the count check and the later Select or First read
            // the same list without querying again.
            var configItems = GetLeftItems(queryService, p).ToList();
            var configItemsCount = configItems.Count;
            return new SafetyBehaviourHeader
            {
                Id = p.Identity.ToInt(),
                Description = p.Description,
                Items = configItemsCount > 1 ? configItems.Select(x => CreateSafetyBehaviourItem(x, x.Right)).ToList() : new List<SafetyBehaviourItem>(),
                ConfigId = configItemsCount == 1 ? configItems.First().Identity.ToInt() : 0
            };
        }

        private static IEnumerable<IDescribedEntityRelationship> GetLeftItems(ISafetyBehaviourConfigurationQueryService queryService, IDescribedEntity p)
        {
            return queryService.GetLeftItems(p.Identity);
        }

        private static SafetyBehaviourItem CreateSafetyBehaviourItem(IDescribedEntityRelationship source, IDescribedEntity p)
        {
            return new SafetyBehaviourItem
            {
                Id = p.Identity.ToInt(-1),
                ConfigId = source.Identity.ToInt(-1),
                Description = p.Description
            };
        }

        /// <summary>
        /// Id and ConfigId both come from the same identity, so for a rule they always hold the
        /// same value.
        /// </summary>
        private static LsrItem CreateLsrItem(IDescribedEntity p)
        {
            return new LsrItem
            {
                Id = p.Identity.ToInt(-1),
                ConfigId = p.Identity.ToInt(-1),
                Description = p.Description
            };
        }

        private static BehaviourType CreateBehaviourType(IDescribedEntity p)
        {
            return new BehaviourType
            {
                Id = p.Identity.ToInt(-1),
                Description = p.Description
            };
        }
    }


}
