/*
 * Holds in-memory app state shared by callers: the current culture, the user profile, the
 * application document and a fixed table of supported languages. The constructor stores the
 * profile and fills the language table once; UpdateProfile swaps the profile later. Setting a
 * non-null application document raises ApplicationDocumentChanged. VerifyThirdParty copies the
 * profile's contact fields into a UserApprovalDto.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Jalrebex.Application.Document;
using Jalrebex.Selmenex.Domain;
using Jalrebex.Selmenex.Domain.Model;
using Jalrebex.Selmenex.Domain.Structures;
using Jalrebex.Selmenex.Dto;

namespace Jalrebex.Selmenex.Core
{
    public class DataContainer : IDataContainer
    {
        private string _appCulture;
        private Profile _profile;
        private ApplicationDocumentDto _applicationDocument;
        private Dictionary<string, string> _supportedLanguages = new Dictionary<string, string>();
        private Dictionary<string, string> _lastCheckedVersion = new Dictionary<string, string>();

        private List<LsrItem> _checkedLsrItems = new List<LsrItem>();

        public DataContainer(Profile profile)
        {
            _profile = profile;
            SetupSupportedLanguages();
        }

        public string AppCulture
        {
            // Lazily defaults to "en-GB"; assigning null resets it to that default on the next
            // read.
            get { return _appCulture ??= "en-GB"; }
            set => _appCulture = value;
        }

        public Dictionary<string, string> SupportedLanguages
        {
            get { return _supportedLanguages ?? (_supportedLanguages = new Dictionary<string, string>()); }
            set => _supportedLanguages = value;
        }

        public Dictionary<string, string> GetLastCheckedVersion
        {
            get { return _lastCheckedVersion; }
        }

        public EventHandler ApplicationDocumentChanged { get; set; }

        public bool IsLoaded { get; set; }

        /// <summary>
        /// The getter creates an empty document on first read without raising the event. Only the
        /// setter notifies, and it ignores null, so the current document is kept.
        /// </summary>
        public ApplicationDocumentDto ApplicationDocument
        {
            get
            {
                if (_applicationDocument == null)
                {
                    _applicationDocument = new ApplicationDocumentDto();
                }

                return _applicationDocument;
            }
            set
            {
                if (value != null)
                {
                    _applicationDocument = value;

                    OnApplicationDocumentChanged();
                }
            }
        }

        /// <summary>
        /// Keys are two-letter language codes and values are culture names, e.g. "sr" maps to
        /// "sr-Latn-RS". Dictionary.Add throws on a repeated key, so this runs once, from the
        /// constructor.
        /// </summary>
        private void SetupSupportedLanguages()
        {
            SupportedLanguages.Add("en", "en-GB");
            SupportedLanguages.Add("fr", "fr-FR");
            SupportedLanguages.Add("de", "de-DE");
            SupportedLanguages.Add("it", "it-IT");
            SupportedLanguages.Add("nl", "nl-NL");
            SupportedLanguages.Add("pl", "pl-PL");
            SupportedLanguages.Add("es", "es-ES");
            SupportedLanguages.Add("cs", "cs-CZ");
            SupportedLanguages.Add("sr", "sr-Latn-RS");
            SupportedLanguages.Add("ro", "ro-RO");
            SupportedLanguages.Add("ar", "ar-EG");
        }

        /// <summary>
        /// Matches against culture names, not codes: "de-DE" is supported but "de" is not.
        /// </summary>
        public bool IsLanguageSupported(string lang)
        {
            if (SupportedLanguages.ContainsValue(lang))
            {
                return true;
            }

            return false;
        }

        public bool IsLanguageNotSupported(string lang)
        {
            return !IsLanguageSupported(lang);
        }

        public void UpdateProfile(Profile profile)
        {
            _profile = profile;
        }

        /// <summary>
        /// Reads _profile at call time, so a prior UpdateProfile is reflected. The result is built
        /// without awaiting anything.
        /// </summary>
        public async Task<UserApprovalDto> VerifyThirdParty()
        {
            return new UserApprovalDto
            {
                FirstName = _profile.FirstName,
                LastName = _profile.LastName,
                ContactNumber = _profile.ContactNumber,
                Company = _profile.Company,
                Email = _profile.EmailAddress
            };
        }

        protected void OnApplicationDocumentChanged()
        {
            if (this.ApplicationDocumentChanged == null)
                return;
            this.ApplicationDocumentChanged(this, new EventArgs());
        }
    }
}
