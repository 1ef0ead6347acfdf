/*
 * Describes tabular data as data contracts: a TableDto holds named headings and key/text/value
 * rows, and a TablesDto groups several tables for one response.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalrebex.Selmenex.Dto
{


    [DataContract(Namespace = Global.DataContractNamespace)]
    public class HeadingDto
    {
        [DataMember]
        public string Text { get; set; }

        [DataMember]
        public string Type { get; set; }
    }

    [DataContract(Namespace = Global.DataContractNamespace)]
    public class RowDto
    {
        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string Text { get; set; }

        [DataMember]
        public string Value { get; set; }
    }

    [DataContract(Namespace = Global.DataContractNamespace)]
    public class TableDto
    {

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public List<HeadingDto> Headings { get; set; } = new List<HeadingDto>();

        [DataMember]
        public List<RowDto> Rows { get; set; } = new List<RowDto>();
    }


    [DataContract(Namespace = Global.DataContractNamespace)]
    public class TablesDto
    {
        [DataMember]
        public List<TableDto> Tables { get; set; } = new List<TableDto>();
    }
}
