/*
 * Performs the account checks and user-property uploads that the command classes run, over an
 * injected HTTP client. Requests carry XML produced by DataContractSerializer and responses are
 * read back the same way; URLs come from AppConfig, the current application configuration and the
 * service URL helpers. The config controller supplies the locale and language values and receives
 * the token returned by third-party verification. Each public method catches its own exceptions,
 * reports them through Error.Track, and returns false or null instead of throwing.
 */
using System;
using System.Net;
using Jalrebex.Selmenex.AppCentreAnalytics;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Dto;
using Jalrebex.Selmenex.Extensions;
using Jalrebex.Portable.Shared.interfaces;
using Jalrebex.Portable.Shared.Structures;
using System.Threading.Tasks;
using System.Net.Http;
using System.Xml.Linq;
using System.Text;
using System.IO;
using System.Collections.Generic;
using Jalrebex.Selmenex.Core.Controllers;
using System.Runtime.Serialization;
using Jalrebex.Selmenex.URIWrappers;
using System.Xml;
using System.Net.Http.Headers;
using Jalrebex.Selmenex.DependancyInterfaces;
using Jalrebex.Selmenex.Helpers;
using System.Linq;
using Jalrebex.Selmenex.Domain.Structures;
using Jalrebex.Selmenex.Domain.Helpers;
using Jalrebex.Selmenex.Services;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Essentials;

namespace Jalrebex.Selmenex.Controllers
{
    public class TestHelper : ITestHelper
    {
        private readonly ISelmenexHttpClient _selmenexHttpClient;
        private readonly IAuthService _authService;
        private IConfigController _configController;

        /// <summary>
        /// Only the HTTP client is injected; the auth service and config controller come from
        /// StartUp.ServiceProvider, which must already be built when this constructor runs.
        /// </summary>
        public TestHelper(ISelmenexHttpClient selmenexHttpClient)
        {
            _selmenexHttpClient = selmenexHttpClient;
            _authService = StartUp.ServiceProvider.GetService<IAuthService>();
            _configController = StartUp.ServiceProvider.GetService<IConfigController>();
        }

        /// <summary>
        /// Fetches system information for a profile and returns null on any failure. A profile with
        /// an email address keeps the URL built with true and sends no authorization header; one
        /// without email gets the URL rebuilt with false, signs in by UPN, and gets a Bearer header
        /// when SecureStorage holds a non-empty AccessToken. A failed sign-in or missing token
        /// still sends the request, just without the header.
        /// </summary>
        public async Task<SystemInfo> CanAuthenticateV2(Domain.Structures.Profile profile)
        {
            // Collects the URL and a token note so a tracked error carries them.
            var log = "";
            var uri = new Uri(profile.BuildServiceUrlV2(Navigation.ServiceInfoV2, true));
            log = $"{log}; {uri}";
            var message = new HttpRequestMessage(HttpMethod.Get, uri.ToString());

            try
            {
                if (string.IsNullOrWhiteSpace(profile.EmailAddress))
                {
                    message.RequestUri = new Uri(profile.BuildServiceUrlV2(Navigation.ServiceInfoV2, false));
                    var result = await _authService.SignInAsync(profile.UPN);
                    if (result)
                    {
                        var token = await Xamarin.Essentials.SecureStorage.GetAsync("AccessToken");
                        if (!string.IsNullOrEmpty(token))
                        {
                            log = $"{log}; token not null";
                            message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                        }
                    }
                }

                return await GetSystemInfo(message);
            }
            catch (Exception e)
            {
                var ext = new Dictionary<string, string> { { "Log", log } };
                Error.Track(e, ext);
            }

            return null;
        }
        /// <summary>
        /// Returns the deserialized SystemInfo only for a success status; any other status returns
        /// null without tracking anything. The log adds the status and product name to a tracked
        /// exception.
        /// </summary>
        private async Task<SystemInfo> GetSystemInfo(HttpRequestMessage message)
        {
            var log = "";
            try
            {
                var response = await _selmenexHttpClient.SendXmlAsync(message);
                log = $"{log}; {response.IsSuccessStatusCode}";
                if (response.IsSuccessStatusCode)
                {

                    var res = (SystemInfo)Deserialize<SystemInfo>(await response.Content.ReadAsStringAsync());

                    log = $"{log}; systemInfo:{res.Product}";

                    return res;
                }

            }
            catch (Exception e)
            {
                var ext = new Dictionary<string, string> { { "Log", log } };
                Error.Track(e, ext);
            }
            return null;
        }

        /// <summary>
        /// Asks the service whether a third-party user is approved. The request carries the current
        /// culture name, such as en-GB, and the local time zone's standard name, and is built from
        /// AppConfig.EnvironmentAnon. Only a status reading rejected in any letter case gives false
        /// on a successful response; every other returned status counts as approved, while a failed
        /// request or an exception gives false.
        /// </summary>
        public async Task<bool> CheckThirdPartyAuthorisation(Domain.Structures.Profile profile)
        {
            try
            {
                UserApprovalDto userApprovalDto = new UserApprovalDto()
                {
                    FirstName = profile.FirstName,
                    LastName = profile.LastName,
                    ContactNumber = profile.ContactNumber,
                    Company = profile.Company,
                    Email = profile.EmailAddress,
                    Language = System.Globalization.CultureInfo.CurrentCulture.Name,
                    Timezone = TimeZoneInfo.Local.StandardName
                };

                XElement xml = SerializeXml<UserApprovalDto>(userApprovalDto);

                var serviceUriv2 = ServiceUrlHelper.GetServiceUrlV2(AppConfig.ServiceBaseV2, AppConfig.EnvironmentAnon);

                var uri = new Uri(ServiceUrls.ThirdPartyAuthorisationV2(ServiceUrls.BaseUrlV2(App.CurrentApplicationConfiguration.Protocol, AppConfig.ServerV2, serviceUriv2)));
                var data = new StringContent(xml.ToString(), Encoding.UTF8, "application/xml");

                var httpResult = await _selmenexHttpClient.PostAsync(uri.ToString(), profile, data);

                if (httpResult.IsSuccessStatusCode)
                {
                    var userApprovalDtoResult = DataContract.DeserializeString<UserApprovalDto>(await httpResult.Content.ReadAsStringAsync());

                    // A null Status makes ToString throw, which ends in the catch and returns
                    // false.
                    string userApprovalAuthorisation = userApprovalDtoResult.Status.ToString().ToLower();

                    if (userApprovalAuthorisation == "rejected")
                    {
                        //unauthorised
                        return false;
                    }

                    //authorised
                    return true;
                }
            }
            catch (Exception e)
            {
                Error.Track(e);
            }
            //unauthorised
            return false;

        }

        /// <summary>
        /// True only when Xamarin.Essentials reports full internet access; constrained, local-only,
        /// none and unknown access all return false.
        /// </summary>
        public async Task<bool> HasNetwork()
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                Error.Track(e);
            }

            return false;
        }

        /// <summary>
        /// Uploads the stored locale and language as a list of property entries to a URL built from
        /// AppConfig.Environment, sending the AccessToken read from SecureStorage rather than the
        /// profile. Returns the HTTP success flag, or false after tracking an exception.
        /// </summary>
        public async Task<bool> SetUserProperties(Domain.Structures.Profile profile)
        {
            try
            {
                var token = await Xamarin.Essentials.SecureStorage.GetAsync("AccessToken");

                var result = await TransferUserProperties();
                if(result.Count == 0)
                {
                    return true;
                }

                XElement xml = SerializeXml<List<ApplicationUserPropertyDto>>(result);

                var serviceUriv2 = ServiceUrlHelper.GetServiceUrlV2(AppConfig.ServiceBaseV2, AppConfig.Environment);

                var uri = new Uri(ServiceUrls.SetUserProperties(ServiceUrls.BaseUrlV2(App.CurrentApplicationConfiguration.Protocol, AppConfig.ServerV2, serviceUriv2)));
                var data = new StringContent(xml.ToString(), Encoding.UTF8, "application/xml");

                var httpResult = await _selmenexHttpClient.PostAsync(uri.ToString(), token, data);

                return httpResult.IsSuccessStatusCode;

            }
            catch (Exception e)
            {
                Error.Track(e);
            }
            return false;
        }

        /// <summary>
        /// Submits a third-party user's details for verification. Both timestamps get the same
        /// round-trip (O) value, an ISO 8601 time with its UTC offset. On a success status the
        /// returned Token is stored in config; if the response has no token, ToString throws and
        /// the catch returns false.
        /// </summary>
        public async Task<bool> VerifyThirdParty(Domain.Structures.Profile profile)
        {
            try
            {
                var now = DateTimeOffset.Now.ToString("O");

                var locale = await TransferUserProperties();

                // Timezone and Language are read from the two entries TransferUserProperties always
                // returns, so each FirstOrDefault finds a match.
                var userApprovalDto = new UserApprovalDto()
                {
                    FirstName = profile.FirstName,
                    LastName = profile.LastName,
                    ContactNumber = profile.ContactNumber,
                    Company = profile.Company,
                    Email = profile.EmailAddress,
                    DateCreated = now,
                    DateModified = now,
                    Timezone = locale.FirstOrDefault(p => p.Property == DbConstants.ConfigDb.DefaultLocale).Value,
                    Language = locale.FirstOrDefault(p => p.Property == DbConstants.ConfigDb.DefaultLanguage).Value,
                };

                XElement xml = SerializeXml<UserApprovalDto>(userApprovalDto);

                var serviceUriv2 = ServiceUrlHelper.GetServiceUrlV2(AppConfig.ServiceBaseV2, AppConfig.EnvironmentAnon);

                var uri = new Uri(ServiceUrls.VerifyThirdPartyV2(ServiceUrls.BaseUrlV2(App.CurrentApplicationConfiguration.Protocol, AppConfig.ServerV2, serviceUriv2)));
                var data = new StringContent(xml.ToString(), Encoding.UTF8, "application/xml");

                var response = await _selmenexHttpClient.PostAsync(uri.ToString(), profile, data);

                if (response.IsSuccessStatusCode)
                {
                    var userApprovalDtoResult = DataContract.DeserializeString<UserApprovalDto>(await response.Content.ReadAsStringAsync());
                    await _configController.SetValue(DbConstants.ConfigDb.Token, userApprovalDtoResult.Token.ToString());
                }

                return response.IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                Error.Track(e);
            }
            return false;
        }

        /// <summary>
        /// The UTF-8 bytes are written and the stream rewound to position 0 so ReadObject reads
        /// from the start. Returns object, so callers cast to T; XML whose root does not match T
        /// makes ReadObject throw.
        /// </summary>
        public static object Deserialize<T>(string xml)
        {
            using (Stream stream = new MemoryStream())
            {
                byte[] data = System.Text.Encoding.UTF8.GetBytes(xml);
                stream.Write(data, 0, data.Length);
                stream.Position = 0;
                DataContractSerializer deserializer = new DataContractSerializer(typeof(T));
                return deserializer.ReadObject(stream);
            }
        }

        /// <summary>
        /// The writer is flushed and closed before rewinding so every byte is in the stream when
        /// XElement.Load reads it from the start.
        /// </summary>
        private XElement SerializeXml<T>(T data)
        {
            DataContractSerializer serializer = new DataContractSerializer(typeof(T));

            using (MemoryStream memoryStream = new MemoryStream())
            {
                XmlWriter xmlWriter = XmlWriter.Create(memoryStream);
                serializer.WriteObject(xmlWriter, data);
                xmlWriter.Flush();
                xmlWriter.Close();
                memoryStream.Position = 0;
                return XElement.Load(memoryStream);
            }
        }

        /// <summary>
        /// Reads locale and language from config and returns them as two entries, locale first.
        /// Only the language sr-Latn-RS is rewritten, to sr-RS; every other value, null included,
        /// passes through unchanged.
        /// </summary>
        private async Task<List<ApplicationUserPropertyDto>> TransferUserProperties()
        {
            List<ApplicationUserPropertyDto> list = new List<ApplicationUserPropertyDto>();

            var locale = await _configController.GetValue(DbConstants.ConfigDb.DefaultLocale);
            var language = await _configController.GetValue(DbConstants.ConfigDb.DefaultLanguage);

            if (language == "sr-Latn-RS")
            {
                language = "sr-RS";
            }

            list.Add(new ApplicationUserPropertyDto() {Property = DbConstants.ConfigDb.DefaultLocale, Value = locale });
            list.Add(new ApplicationUserPropertyDto() {Property = DbConstants.ConfigDb.DefaultLanguage, Value = language });

            return list;
        }

    }
}
