using System.Runtime.Serialization;
using Jalrebex.Portable.Shared.Structures;

#pragma warning disable 1591

namespace Jalrebex.Portable.Shared.Structures
{
    [DataContract(Name = "row", Namespace = Global.DataContractNamespaceSystem)]
    public class AssemblyInfo : IAssemblyInfoRaw, ICanSerialize
    {
        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Company { get; set; }

        [DataMember]
        public string Product { get; set; }

        [DataMember]
        public string Copyright { get; set; }

        [DataMember]
        public string Trademark { get; set; }

        [DataMember]
        public string AssemblyVersion { get; set; }

        [DataMember]
        public string FileVersion { get; set; }

        [DataMember]
        public string Guid { get; set; }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public string FilePath { get; set; }
    }
}
