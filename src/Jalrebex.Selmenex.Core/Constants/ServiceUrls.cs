/*
 * Builds the backend request addresses by joining strings. BaseUrlV2 joins protocol, server and
 * servicePath with "://" and "/", and adds nothing after servicePath. Every other builder appends
 * its route straight onto baseUrl with no separator of its own. The record upload routes all share
 * one private pattern: the kind, then "add", then the escaped user name. So each public Add method
 * differs only in its kind segment.
 */
using System;

namespace Jalrebex.Selmenex.Core.Constants
{
    /// <summary>
    /// The backend addresses. baseUrl is a BaseUrlV2 value, which ends in "/".
    /// </summary>
    public static class ServiceUrls
    {
        public static string BaseUrlV2(string protocol, string server, string servicePath)
        {
            return $"{protocol}://{server}/{servicePath}";
        }

        /// <summary>
        /// The locale is percent-escaped with Uri.EscapeDataString. A null locale becomes an empty
        /// segment, so the address then ends in "onload/".
        /// </summary>
        public static string OnLoad(string baseUrl, string locale)
        {
            return $"{baseUrl}onload/{Uri.EscapeDataString(locale ?? "")}";
        }

        public static string SetUserProperties(string baseUrl)
        {
            return $"{baseUrl}user/properties";
        }

        public static string ThirdPartyAuthorisationV2(string baseUrl)
        {
            return $"{baseUrl}thirdparty/authorisation";
        }

        public static string VerifyThirdPartyV2(string baseUrl)
        {
            return $"{baseUrl}thirdparty/verify";
        }

        public static string CloseCallAddV2(string baseUrl, string userName) => Add(baseUrl, "closecall", userName);

        public static string BestPracticeAdd(string baseUrl, string userName) => Add(baseUrl, "bestpractice", userName);

        public static string DustAdd(string baseUrl, string userName) => Add(baseUrl, "dust", userName);

        public static string InnovationAdd(string baseUrl, string userName) => Add(baseUrl, "innovation", userName);

        public static string SafetyConversationAddV2(string baseUrl, string userName) => Add(baseUrl, "safetyconversation", userName);

        public static string SafetyInspectionAddV2(string baseUrl, string userName) => Add(baseUrl, "safetyinspection", userName);

        public static string VehicleInspectionAddV2(string baseUrl, string userName) => Add(baseUrl, "vehicleinspection", userName);

        public static string SafetyBriefAdd(string baseUrl, string userName) => Add(baseUrl, "safetybrief", userName);

        public static string StarterBriefAdd(string baseUrl, string userName) => Add(baseUrl, "starterbrief", userName);

        public static string SafetyExchangeAdd(string baseUrl, string userName) => Add(baseUrl, "safetyexchange", userName);

        /// <summary>
        /// Shared by all the upload routes. For kind "dust" and user name "a b", the result is
        /// baseUrl followed by "dust/add/a%20b". A null user name gives an address ending in
        /// "add/".
        /// </summary>
        private static string Add(string baseUrl, string kind, string userName)
        {
            return $"{baseUrl}{kind}/add/{Uri.EscapeDataString(userName ?? "")}";
        }
    }
}
