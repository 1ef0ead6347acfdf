/*
 * Serializable record of one executed command: times, command and arguments, input and output,
 * severity, message, exception text, and a data payload with its type name.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

#pragma warning disable 1591

namespace Jalrebex.Portable.Shared.Structures
{
    [DataContract(Namespace = Global.DataContractNamespaceSystem)]
    public class Result : ICanSerialize
    {
        /// <summary>
        /// An unset DateTime stays at DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime Finish { get; set; }

        [DataMember]
        public DateTime Start { get; set; }

        [DataMember]
        public string Command { get; set; }

        [DataMember]
        public string Arguments { get; set; }

        /// <summary>
        /// A plain int; no range is enforced here.
        /// </summary>
        [DataMember]
        public int Severity { get; set; }

        [DataMember]
        public string Output { get; set; }

        [DataMember]
        public string Input { get; set; }

        [DataMember]
        public bool CanContinue { get; set; }

        /// <summary>
        /// Held as text rather than as an Exception object.
        /// </summary>
        [DataMember]
        public string Exception { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string Data { get; set; }

        [DataMember]
        public string DataType { get; set; }
    }
}
