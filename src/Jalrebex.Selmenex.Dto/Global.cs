/*
 * Holds the XML namespace shared by the data contracts in this project, such as TableDto,
 * UserApprovalDto and SafetyConversationDtos.
 */
namespace Jalrebex.Selmenex.Dto
{
    public static class Global
    {
        /// <summary>
        /// Under DataContractSerializer the namespace is part of each contract's identity, so
        /// changing it breaks clients built against the old value.
        /// </summary>
        public const string DataContractNamespace = "http://webservice.example/dto";
    }
}
