/*
 * Plain assembly metadata, from title through file path, all as strings; AssemblyInfo implements
 * it and adds data-contract attributes.
 */
using Jalrebex.Portable.Shared.Structures;

namespace Jalrebex.Portable.Shared.Structures
{
    public interface IAssemblyInfoRaw
    {
        string Title { get; set; }

        string Description { get; set; }

        string Company { get; set; }

        string Product { get; set; }

        string Copyright { get; set; }

        string Trademark { get; set; }

        string AssemblyVersion { get; set; }

        string FileVersion { get; set; }

        /// <summary>
        /// Kept as a string, not a System.Guid.
        /// </summary>
        string Guid { get; set; }

        string FileName { get; set; }

        string FilePath { get; set; }
    }
}
