/*
 * Exposes a list of described entities as the configuration, with Add to extend it.
 */
using System.Collections.Generic;
using Jalrebex.Selmenex.Dto;

namespace Jalrebex.Selmenex.Core
{
    public interface ILanguageConfiguration
    {
        List<DescribedEntityDto> Configuration { get; }

        void Add(DescribedEntityDto item);
    }
}
