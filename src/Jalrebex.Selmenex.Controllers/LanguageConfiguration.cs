/*
 * Keeps a lazily created list of described entities that Add appends to, in insertion order and
 * with no duplicate check.
 */
using System.Collections.Generic;
using Jalrebex.Selmenex.Core;
using Jalrebex.Selmenex.Dto;

namespace Jalrebex.Selmenex.Controllers
{
    public class LanguageConfiguration : ILanguageConfiguration
    {
        private List<DescribedEntityDto> _config;

        public List<DescribedEntityDto> Configuration
        {
            get { return _config ??= new List<DescribedEntityDto>(); }
        }

        public void Add(DescribedEntityDto item)
        {
            Configuration.Add(item);
        }
    }
}
