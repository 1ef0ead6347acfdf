/*
 * List of KeyPair entries with a collection data contract; because it is a plain list, duplicate
 * keys are allowed.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Jalrebex.Portable.Shared.Structures;

#pragma warning disable 1591

namespace Jalrebex.Portable.Shared.Structures
{
    [CollectionDataContract(Namespace = Global.DataContractNamespaceSystem)]
    public class KeyPairCollection : List<KeyPair>
    {
    }
}
