/*
 * Holds one distance as separate mile, yard and chain figures for serialization.
 */
using System.Runtime.Serialization;
using Jalrebex.Portable.Shared.Structures;

#pragma warning disable 1591

namespace Jalrebex.Portable.Shared.Structures
{
    [DataContract(Namespace = Global.DataContractNamespaceSystem)]
    public class DistanceContainer : ICanSerialize
    {
        [DataMember]
        public double Miles { get; set; }

        [DataMember]
        public double Yards { get; set; }

        /// <summary>
        /// Nothing here keeps the three figures consistent; ConversionHelper supplies 80 chains per
        /// mile and 22 yards per chain.
        /// </summary>
        [DataMember]
        public double Chains { get; set; }
    }
}
