/*
 * Holds header, image location and description; NameSort returns "?" whenever Header is null,
 * empty or only whitespace.
 */
using System;

namespace Jalrebex.Selmenex.Model
{
    public class LifeSavingRuleItem
    {
        public string Header { get; set; }
        public string ImageUrl { get; set; }
        public string Description { get; set; }
        public string NameSort => String.IsNullOrWhiteSpace(Header) || Header.Length == 0 ? "?" : Header.ToString();
    }
}
