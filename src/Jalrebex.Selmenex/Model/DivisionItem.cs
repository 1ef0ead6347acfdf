/*
 * Header, image location and description; NameSort falls back to "?" when Header is null, empty or
 * whitespace.
 */
using System;

namespace Jalrebex.Selmenex.Model
{
    public class DivisionItem
    {
        public string Header { get; set; }
        public string ImageUrl { get; set; }
        public string Description { get; set; }
        public string NameSort => String.IsNullOrWhiteSpace(Header) || Header.Length == 0 ? "?" : Header.ToString();
    }
}
