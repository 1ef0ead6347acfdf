/*
 * A named list type, so that a settings collection serializes as a data-contract collection under
 * the system namespace.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalrebex.Portable.Shared.Structures
{
    [CollectionDataContract(Namespace = Global.DataContractNamespaceSystem)]
    public class ApplicationConfigurationSettings : List<ApplicationConfigurationSetting>
    {
    }
}
