/*
 * Serializable list of Result entries, carried by Response; the list keeps insertion order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

#pragma warning disable 1591

namespace Jalrebex.Portable.Shared.Structures
{
    [CollectionDataContract(Namespace = Global.DataContractNamespaceSystem)]
    public class ResultCollection : List<Result>, ICanSerialize
    {
    }
}
