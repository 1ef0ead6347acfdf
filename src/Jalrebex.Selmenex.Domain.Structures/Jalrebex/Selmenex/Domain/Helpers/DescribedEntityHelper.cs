/*
 * Maps each DescribedEntityDto to a new DescribedEntity, copying only Identity and Description.
 * ToList runs the mapping once, eagerly, at call time.
 */
using System.Collections.Generic;
using System.Linq;
using Jalrebex.Application.Document;

namespace Jalrebex.Selmenex.Domain.Helpers
{
    public static class DescribedEntityHelper
    {
        public static IEnumerable<IDescribedEntity> Convert(this IEnumerable<DescribedEntityDto> source)
        {
            return source.Select(p => new DescribedEntity { Identity = p.Identity, Description = p.Description }).ToList();
        }
    }
}
