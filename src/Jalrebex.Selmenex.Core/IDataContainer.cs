using System;
using Jalrebex.Application.Document;
using Jalrebex.Selmenex.Domain.Structures;

namespace Jalrebex.Selmenex.Core
{
    public interface IDataContainer
    {
        ApplicationDocumentDto ApplicationDocument { get; set; }

        /// <summary>
        /// A property, not an event, as DataContainer declares it.
        /// </summary>
        EventHandler ApplicationDocumentChanged { get; set; }

        string AppCulture { get; set; }

        void UpdateProfile(Profile profile);

        bool IsLanguageSupported(string lang);

        bool IsLanguageNotSupported(string lang);
    }
}
