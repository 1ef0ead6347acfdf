/*
 * Plain data for one menu entry: its display text, its icon and the page type it opens.
 */
using System;

namespace Jalrebex.Selmenex.Root
{
    public class MenuItem
    {
        public string SystemTitle { get; set; }

        public string Title { get; set; }

        public string IconSource { get; set; }

        public Type TargetType { get; set; }
    }
}
