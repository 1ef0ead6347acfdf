/*
 * Pairs one string key with a list of string values. FilterDto.Extra carries these.
 */
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Dto
{
    public class KeyPairDto
    {
        public string Key { get; set; }

        /// <summary>
        /// No initializer, so this list is null until it is assigned.
        /// </summary>
        public List<string> Value { get; set; }
    }
}
