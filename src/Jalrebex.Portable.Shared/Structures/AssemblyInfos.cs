/*
 * Serializable list of AssemblyInfo entries.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Jalrebex.Portable.Shared.Structures;

#pragma warning disable 1591

namespace Jalrebex.Portable.Shared.Structures
{
    /// <summary>
    /// Named root, so the list serializes as a root element holding the row items that AssemblyInfo
    /// declares.
    /// </summary>
    [CollectionDataContract(Name = "root", Namespace = Global.DataContractNamespaceSystem)]
    public class AssemblyInfos : List<AssemblyInfo>, ICanSerialize
    {
    }
}
