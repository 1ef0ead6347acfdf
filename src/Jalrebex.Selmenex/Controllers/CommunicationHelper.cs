/*
 * Sends locally gathered safety records to the web service and loads the application document that
 * configures the app. Each Save method turns its DTO collection into XML with SerializeXml and
 * picks the anonymous environment when the profile carries an email address. It then builds an
 * endpoint URL under that environment, posts the XML and reports only whether the status code was
 * a success. LoadApplicationDocument fetches JSON for the current culture and passes it to
 * ProcessApplicationDocument, which stores it in the config database and in the shared
 * IDataContainer. Its failure paths go to SetDefaultConfig, which reloads the last stored document
 * instead, and exceptions are tracked to analytics and turned into false rather than thrown.
 */
using Jalrebex.Application.Document;
using Jalrebex.Selmenex.Core;
using Jalrebex.Selmenex.Core.Authentication.Controllers;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Helpers;
using Jalrebex.Selmenex.Dto;
using Jalrebex.Selmenex.Domain.Structures;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using System.Runtime.Serialization;

namespace Jalrebex.Selmenex.Controllers
{
    public class CommunicationHelper : ICommunicationHelper
    {
        private readonly ISelmenexHttpClient _selmenexHttpClient;
        private readonly IDataContainer _dataContainer;
        private readonly IProfileManager _profileManager;
        private readonly IConfigController _configController;

        /// <summary>
        /// Settings of the last accepted document whose keys contain "mobile.version", stored with
        /// the keys and values as received. It is rebuilt from scratch whenever a document with at
        /// least one setting arrives, and left unchanged on every fallback path.
        /// </summary>
        private Dictionary<string, string> _lastCheckedVersion = new Dictionary<string, string>();

        /// <summary>
        /// IProfileManager and IConfigController come from the static StartUp.ServiceProvider
        /// rather than from constructor parameters, so that provider must be built before this
        /// class is created. GetService returns null for a type that is not registered.
        /// </summary>
        public CommunicationHelper(ISelmenexHttpClient httpClient, JsonSerializerSettings jsonSerializerSettings, IDataContainer dataContainer)
        {
            _selmenexHttpClient = httpClient;
            _dataContainer = dataContainer;
            _profileManager = StartUp.ServiceProvider.GetService<IProfileManager>();
            _configController = StartUp.ServiceProvider.GetService<IConfigController>();
        }

        /// <summary>
        /// Returns true only when the service answered with a success status. On any exception it
        /// falls back to the cached document and returns false, as for a failed response.
        /// </summary>
        public async Task<bool> LoadApplicationDocument()
        {
            try 
            {
                // The culture name of the UI becomes the locale segment of the request URL.
                var locale = LocalizationResourceManager.Current.CurrentCulture.Name;
                // SecureStorage yields null when no token has been saved, and the value is passed
                // to the client as it is.
                var accessToken = await SecureStorage.GetAsync("AccessToken");
                // Only the Latin-script Serbian culture is rewritten: "sr-Latn-RS" becomes
                // "sr-RS", and every other name is sent unchanged.
                if (locale == "sr-Latn-RS") locale = "sr-RS";
                // The document request always uses the anonymous environment path, unlike the Save
                // methods, which choose the environment from the profile.
                var serviceUrlPath = ServiceUrlHelper.GetServiceUrlV2(AppConfig.ServiceBaseV2, AppConfig.EnvironmentAnon);
                var uri = new Uri(ServiceUrls.OnLoad(ServiceUrls.BaseUrlV2(App.CurrentApplicationConfiguration.Protocol, AppConfig.ServerV2, serviceUrlPath), locale));
                
                var response = await _selmenexHttpClient.GetAsync(uri.AbsoluteUri, accessToken);

                if (response.IsSuccessStatusCode)
                {
                    var jsonResponse = await response.Content.ReadAsStringAsync();
                    // The body is read as JSON, whereas every Save method sends XML.
                    var resultDto = jsonResponse.DeserializeString<ApplicationDocumentDto>();

                    // A document with an empty settings list falls back to the stored copy inside
                    // ProcessApplicationDocument. This method still returns true in that case,
                    // because the HTTP status was a success.
                    await ProcessApplicationDocument(resultDto);

                }
                else // failed to get new version - use current version in db
                {
                    // A non-success status loads the cached copy from the config database. If no
                    // copy was ever stored, the in-memory document stays as it was.
                    await SetDefaultConfig();
                }
                return response.IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                // This also catches network errors, JSON that cannot be deserialized, and a
                // document whose AppSettings is null. The fallback runs here too, so the app ends
                // up with the stored document whenever one exists.
                AppCentreAnalytics.Error.Track(e);
                await SetDefaultConfig();
                return false;
            }
        }

        /// <summary>
        /// Posts the best-practice records under the profile's user name and returns whether the
        /// service accepted them. The other Save methods repeat these steps and differ only in the
        /// DTO type and the ServiceUrls builder they call.
        /// </summary>
        public async Task<bool> SaveBestPractices(BestPracticeDtos data, Profile profile)
        {
            try
            {
                // The token is only sent on the non-anonymous path below, but it is read before
                // the branch is known.
                var accessToken = await SecureStorage.GetAsync("AccessToken");
                // Serializing first means a DataContract failure lands in the catch and yields
                // false before any URL is built.
                var xElement = SerializeXml(data);
                var env = AppConfig.Environment;
                // A non-blank email switches to the anonymous environment. A null, empty or
                // whitespace-only email, for example " ", keeps AppConfig.Environment.
                if (!string.IsNullOrWhiteSpace(profile.EmailAddress))
                {
                    env = AppConfig.EnvironmentAnon;
                }
                var serviceUrlPath = ServiceUrlHelper.GetServiceUrlV2(AppConfig.ServiceBaseV2, env);
                // The user name is put into the URL on both paths.
                var uri = new Uri(ServiceUrls.BestPracticeAdd(ServiceUrls.BaseUrlV2(App.CurrentApplicationConfiguration.Protocol, AppConfig.ServerV2, serviceUrlPath), profile.UserName));
                // The XML text is sent as UTF-8 with an application/xml content type.
                var content = new StringContent(xElement.ToString(), Encoding.UTF8, "application/xml");
                // The test is against the environment actually chosen, so it matches the email
                // check above. The anonymous post hands the whole profile to the client in place
                // of the access token.
                if (env == AppConfig.EnvironmentAnon)
                {
                    return (await _selmenexHttpClient.PostAsync(uri.ToString(), profile, content)).IsSuccessStatusCode;
                }

                return (await _selmenexHttpClient.PostAsync(uri.ToString(), accessToken, content)).IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                // A failure anywhere, from serialization to the network, is tracked and reported
                // the same way as a rejected status, so the caller sees only false.
                AppCentreAnalytics.Error.Track(e);
                return false;
            }
        }

        /// <summary>
        /// Same flow as SaveBestPractices, posting close calls to the endpoint built by
        /// CloseCallAddV2. UploadCloseCall calls it only when at least one close call exists.
        /// </summary>
        public async Task<bool> SaveCloseCalls(CloseCallDtos data, Profile profile)
        {
            try
            {
                var accessToken = await SecureStorage.GetAsync("AccessToken");
                var xElement = SerializeXml(data);
                var env = AppConfig.Environment;
                if (!string.IsNullOrWhiteSpace(profile.EmailAddress))
                {
                    env = AppConfig.EnvironmentAnon;
                }
                var serviceUrlPath = ServiceUrlHelper.GetServiceUrlV2(AppConfig.ServiceBaseV2, env);
                var uri = new Uri(ServiceUrls.CloseCallAddV2(ServiceUrls.BaseUrlV2(App.CurrentApplicationConfiguration.Protocol, AppConfig.ServerV2, serviceUrlPath), profile.UserName));
                var content = new StringContent(xElement.ToString(), Encoding.UTF8, "application/xml");
                if (env == AppConfig.EnvironmentAnon)
                {
                    return (await _selmenexHttpClient.PostAsync(uri.ToString(), profile, content)).IsSuccessStatusCode;
                }

                return (await _selmenexHttpClient.PostAsync(uri.ToString(), accessToken, content)).IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                AppCentreAnalytics.Error.Track(e);
                return false;
            }
        }
       
        /// <summary>
        /// Same flow, for dust assessments built by the DustAdd endpoint. UploadDustAssessment
        /// calls it only with a non-empty batch.
        /// </summary>
        public async Task<bool> SaveDustAssessments(DustAssessmentDtos data, Profile profile)
        {
            try
            {
                var accessToken = await SecureStorage.GetAsync("AccessToken");
                var xElement = SerializeXml(data);
                var env = AppConfig.Environment;
                if (!string.IsNullOrWhiteSpace(profile.EmailAddress))
                {
                    env = AppConfig.EnvironmentAnon;
                }
                var serviceUrlPath = ServiceUrlHelper.GetServiceUrlV2(AppConfig.ServiceBaseV2, env);
                var uri = new Uri(ServiceUrls.DustAdd(ServiceUrls.BaseUrlV2(App.CurrentApplicationConfiguration.Protocol, AppConfig.ServerV2, serviceUrlPath), profile.UserName));
                var content = new StringContent(xElement.ToString(), Encoding.UTF8, "application/xml");
                if (env == AppConfig.EnvironmentAnon)
                {
                    return (await _selmenexHttpClient.PostAsync(uri.ToString(), profile, content)).IsSuccessStatusCode;
                }

                return (await _selmenexHttpClient.PostAsync(uri.ToString(), accessToken, content)).IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                AppCentreAnalytics.Error.Track(e);
                return false;
            }
        }

        /// <summary>
        /// Same flow, for innovations posted to the InnovationAdd endpoint.
        /// </summary>
        public async Task<bool> SaveInnovations(InnovationDtos data, Profile profile)
        {
            try
            {
                var accessToken = await SecureStorage.GetAsync("AccessToken");
                var xElement = SerializeXml(data);
                var env = AppConfig.Environment;
                if (!string.IsNullOrWhiteSpace(profile.EmailAddress))
                {
                    env = AppConfig.EnvironmentAnon;
                }
                var serviceUrlPath = ServiceUrlHelper.GetServiceUrlV2(AppConfig.ServiceBaseV2, env);
                var uri = new Uri(ServiceUrls.InnovationAdd(ServiceUrls.BaseUrlV2(App.CurrentApplicationConfiguration.Protocol, AppConfig.ServerV2, serviceUrlPath), profile.UserName));
                var content = new StringContent(xElement.ToString(), Encoding.UTF8, "application/xml");
                if (env == AppConfig.EnvironmentAnon)
                {
                    return (await _selmenexHttpClient.PostAsync(uri.ToString(), profile, content)).IsSuccessStatusCode;
                }

                return (await _selmenexHttpClient.PostAsync(uri.ToString(), accessToken, content)).IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                AppCentreAnalytics.Error.Track(e);
                return false;
            }
        }

        /// <summary>
        /// Same flow, for safety conversations posted to the SafetyConversationAddV2 endpoint.
        /// </summary>
        public async Task<bool> SaveSafetyConversations(SafetyConversationDtos data, Profile profile)
        {
            try
            {
                var accessToken = await SecureStorage.GetAsync("AccessToken");
                var xElement = SerializeXml(data);
                var env = AppConfig.Environment;
                if (!string.IsNullOrWhiteSpace(profile.EmailAddress))
                {
                    env = AppConfig.EnvironmentAnon;
                }
                var serviceUrlPath = ServiceUrlHelper.GetServiceUrlV2(AppConfig.ServiceBaseV2, env);
                var uri = new Uri(ServiceUrls.SafetyConversationAddV2(ServiceUrls.BaseUrlV2(App.CurrentApplicationConfiguration.Protocol, AppConfig.ServerV2, serviceUrlPath), profile.UserName));
                var content = new StringContent(xElement.ToString(), Encoding.UTF8, "application/xml");
                if (env == AppConfig.EnvironmentAnon)
                {
                    return (await _selmenexHttpClient.PostAsync(uri.ToString(), profile, content)).IsSuccessStatusCode;
                }

                return (await _selmenexHttpClient.PostAsync(uri.ToString(), accessToken, content)).IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                AppCentreAnalytics.Error.Track(e);
                return false;
            }
        }
        /// <summary>
        /// Same flow, for safety inspections posted to the SafetyInspectionAddV2 endpoint.
        /// </summary>
        public async Task<bool> SaveSafetyInspections(SafetyInspectionDtos data, Profile profile)
        {
            try
            {
                var accessToken = await SecureStorage.GetAsync("AccessToken");
                var xElement = SerializeXml(data);
                var env = AppConfig.Environment;
                if (!string.IsNullOrWhiteSpace(profile.EmailAddress))
                {
                    env = AppConfig.EnvironmentAnon;
                }
                var serviceUrlPath = ServiceUrlHelper.GetServiceUrlV2(AppConfig.ServiceBaseV2, env);
                var uri = new Uri(ServiceUrls.SafetyInspectionAddV2(ServiceUrls.BaseUrlV2(App.CurrentApplicationConfiguration.Protocol, AppConfig.ServerV2, serviceUrlPath), profile.UserName));
                var content = new StringContent(xElement.ToString(), Encoding.UTF8, "application/xml");
                if (env == AppConfig.EnvironmentAnon)
                {
                    return (await _selmenexHttpClient.PostAsync(uri.ToString(), profile, content)).IsSuccessStatusCode;
                }

                return (await _selmenexHttpClient.PostAsync(uri.ToString(), accessToken, content)).IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                AppCentreAnalytics.Error.Track(e);
                return false;
            }
        }

        /// <summary>
        /// Same flow, for vehicle inspections posted to the VehicleInspectionAddV2 endpoint.
        /// </summary>
        public async Task<bool> SaveVehicleInspections(VehicleInspectionDtos data, Profile profile)
        {
            try
            {
                var accessToken = await SecureStorage.GetAsync("AccessToken");
                var xElement = SerializeXml(data);
                var env = AppConfig.Environment;
                if (!string.IsNullOrWhiteSpace(profile.EmailAddress))
                {
                    env = AppConfig.EnvironmentAnon;
                }
                var serviceUrlPath = ServiceUrlHelper.GetServiceUrlV2(AppConfig.ServiceBaseV2, env);
                var uri = new Uri(ServiceUrls.VehicleInspectionAddV2(ServiceUrls.BaseUrlV2(App.CurrentApplicationConfiguration.Protocol, AppConfig.ServerV2, serviceUrlPath), profile.UserName));
                var content = new StringContent(xElement.ToString(), Encoding.UTF8, "application/xml");
                if (env == AppConfig.EnvironmentAnon)
                {
                    return (await _selmenexHttpClient.PostAsync(uri.ToString(),profile, content)).IsSuccessStatusCode;
                }

                return (await _selmenexHttpClient.PostAsync(uri.ToString(), accessToken, content)).IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                AppCentreAnalytics.Error.Track(e);
                return false;
            }
        }

        /// <summary>
        /// Same flow, for safety briefs posted to the SafetyBriefAdd endpoint.
        /// </summary>
        public async Task<bool> SaveSafetyBriefs(SafetyBriefDtos data, Profile profile)
        {
            try
            {
                var accessToken = await SecureStorage.GetAsync("AccessToken");
                var xElement = SerializeXml(data);
                var env = AppConfig.Environment;
                if (!string.IsNullOrWhiteSpace(profile.EmailAddress))
                {
                    env = AppConfig.EnvironmentAnon;
                }
                var serviceUrlPath = ServiceUrlHelper.GetServiceUrlV2(AppConfig.ServiceBaseV2, env);
                var uri = new Uri(ServiceUrls.SafetyBriefAdd(ServiceUrls.BaseUrlV2(App.CurrentApplicationConfiguration.Protocol, AppConfig.ServerV2, serviceUrlPath), profile.UserName));
                var content = new StringContent(xElement.ToString(), Encoding.UTF8, "application/xml");
                if (env == AppConfig.EnvironmentAnon)
                {
                    return (await _selmenexHttpClient.PostAsync(uri.ToString(), profile, content)).IsSuccessStatusCode;
                }

                return (await _selmenexHttpClient.PostAsync(uri.ToString(), accessToken, content)).IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                AppCentreAnalytics.Error.Track(e);
                return false;
            }
        }

        /// <summary>
        /// Same flow, for starter briefs posted to the StarterBriefAdd endpoint.
        /// </summary>
        public async Task<bool> SaveStarterBriefs(StarterBriefDtos data, Profile profile)
        {
            try
            {
                var accessToken = await SecureStorage.GetAsync("AccessToken");
                var xElement = SerializeXml(data);
                var env = AppConfig.Environment;
                if (!string.IsNullOrWhiteSpace(profile.EmailAddress))
                {
                    env = AppConfig.EnvironmentAnon;
                }
                var serviceUrlPath = ServiceUrlHelper.GetServiceUrlV2(AppConfig.ServiceBaseV2, env);
                var uri = new Uri(ServiceUrls.StarterBriefAdd(ServiceUrls.BaseUrlV2(App.CurrentApplicationConfiguration.Protocol, AppConfig.ServerV2, serviceUrlPath), profile.UserName));
                var content = new StringContent(xElement.ToString(), Encoding.UTF8, "application/xml");
                if (env == AppConfig.EnvironmentAnon)
                {
                    return (await _selmenexHttpClient.PostAsync(uri.ToString(), profile, content)).IsSuccessStatusCode;
                }

                return (await _selmenexHttpClient.PostAsync(uri.ToString(), accessToken, content)).IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                AppCentreAnalytics.Error.Track(e);
                return false;
            }
        }
        
        /// <summary>
        /// Same flow, for safety exchanges posted to the SafetyExchangeAdd endpoint. As in the
        /// others, an email on the profile selects the anonymous environment and the profile-based
        /// post.
        /// </summary>
        public async Task<bool> SaveSafetyExchanges(SafetyExchangeDtos data, Profile profile)
        {
            try
            {
                var accessToken = await SecureStorage.GetAsync("AccessToken");
                var xElement = SerializeXml(data);
                var env = AppConfig.Environment;
                if (!string.IsNullOrWhiteSpace(profile.EmailAddress))
                {
                    env = AppConfig.EnvironmentAnon;
                }
                var serviceUrlPath = ServiceUrlHelper.GetServiceUrlV2(AppConfig.ServiceBaseV2, env);
                var uri = new Uri(ServiceUrls.SafetyExchangeAdd(ServiceUrls.BaseUrlV2(App.CurrentApplicationConfiguration.Protocol, AppConfig.ServerV2, serviceUrlPath), profile.UserName));
                var content = new StringContent(xElement.ToString(), Encoding.UTF8, "application/xml");
                if (env == AppConfig.EnvironmentAnon)
                {
                    return(await _selmenexHttpClient.PostAsync(uri.ToString(), profile, content)).IsSuccessStatusCode;
                }

                return (await _selmenexHttpClient.PostAsync(uri.ToString(), accessToken, content)).IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                AppCentreAnalytics.Error.Track(e);
                return false;
            }
        }

        #region [Private Members]
        /// <summary>
        /// Writes the object with DataContractSerializer into a memory buffer and parses the result
        /// back as an XElement. The Save methods then send its string form. Serializer errors
        /// propagate to the calling Save method's catch.
        /// </summary>
        private XElement SerializeXml<T>(T data)
        {
            var serializer = new DataContractSerializer(typeof(T));
            using (var ms = new MemoryStream())
            {
                var writer = XmlWriter.Create(ms);
                serializer.WriteObject(writer, data);
                // Flushing and closing the writer pushes all buffered XML into the stream before
                // it is read back. XmlWriter.Create with default settings leaves the stream itself
                // open.
                writer.Flush();
                writer.Close();
                // The stream has to be rewound. Without this, XElement.Load would start reading at
                // the end of the written data.
                ms.Position = 0;
                return XElement.Load(ms);
            }
        }

        /// <summary>
        /// Accepts a downloaded document only when it has at least one app setting. The document is
        /// then saved to the config database as a string, made the current document in
        /// IDataContainer, and its version settings are copied into _lastCheckedVersion. An empty
        /// settings list falls back to the stored document, and a null AppSettings throws to the
        /// caller's catch.
        /// </summary>
        private async Task ProcessApplicationDocument(ApplicationDocumentDto applicationDocument)
        {
            // Save New Application Document
            if (applicationDocument.AppSettings.Count > 0)
            {
                // The document is persisted before the in-memory switch, so the next fallback
                // through SetDefaultConfig returns this newer document.
                await _configController.SetValue(DbConstants.ConfigDb.AppDocument, applicationDocument.SerializeString());
                _dataContainer.ApplicationDocument = applicationDocument;

                // Cleared first so that keys from an older document do not linger. Dictionary.Add
                // throws if a key repeats, and that exception reaches the caller's catch after the
                // document has already been saved.
                _lastCheckedVersion.Clear();
                // The match is an ordinal, case-sensitive substring test: a key counts if
                // "mobile.version" appears anywhere in it, whether alone or with a prefix or
                // suffix.
                foreach (var item in applicationDocument.AppSettings.Where(p => p.Key.Contains("mobile.version")))
                {
                    _lastCheckedVersion.Add(item.Key, item.Value);
                }
            }
            else  // use current version in db
            {
                await SetDefaultConfig();
            }
        }

        /// <summary>
        /// Reloads the stored document string and, unless GetValue returns "-1", deserializes it
        /// into IDataContainer. For "-1" the in-memory document is left untouched.
        /// </summary>
        private async Task SetDefaultConfig()
        {
            var lastAppDocument = await _configController.GetValue(DbConstants.ConfigDb.AppDocument);
            if (lastAppDocument != "-1") _dataContainer.ApplicationDocument = lastAppDocument.DeserializeString<ApplicationDocumentDto>();
        }
        #endregion
    }
}
