/*
 * Holds the XML namespace that the structure data contracts share.
 */
#pragma warning disable 1591

namespace Jalrebex.Portable.Shared
{
    internal static class Global
    {
        public const string DataContractNamespaceSystem = "http://system.webservice.sample.example/dto";
    }
}
