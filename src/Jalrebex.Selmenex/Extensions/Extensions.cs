/*
 * Converts locally stored safety records (best practices, close calls, briefs, conversations,
 * exchanges, inspections, dust assessments, innovations) into the DTOs sent to the service, and
 * also carries profile conversion, URL building, HTTP authorisation and small parsing helpers.
 * Most record converters share one path: trim the fractional part off EventTime, resolve picked
 * descriptions or ids against named entity lists in the application document, pick the email
 * address over the user name, then hand images, LSR links or answers to the child converters
 * below. The HTTP helpers set Basic authorisation on the HttpClient's default headers through
 * GetAuthorizationHeader and GetCredentials before sending, so that header stays on the client for
 * later requests.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Jalrebex.Application.Document;
using Jalrebex.Selmenex.Controllers;
using Jalrebex.Selmenex.Core;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Domain;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Domain.Structures;
using Jalrebex.Selmenex.Dto;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.Logging;
using Profile = Jalrebex.Selmenex.Domain.Structures.Profile;
using DescribedEntityDto = Jalrebex.Selmenex.Dto.DescribedEntityDto;

namespace Jalrebex.Selmenex.Extensions
{
    /// <summary>
    /// Holds only static extension methods, so none of them keeps state of its own. Apart from the
    /// ProcessResult copy, the only side effects are on the objects passed in: EventTime on the
    /// record and default headers on the HttpClient.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Registers the AppCenter logger provider at the given minimum level, Warning by default.
        /// It then starts the AppCenter SDK with crash and analytics reporting only when a secret
        /// is supplied.
        /// </summary>
        public static void AddAppCenter(
            this ILoggingBuilder builder,
            string appCenterSecret = null,
            LogLevel logLevel = LogLevel.Warning)
        {
            builder.AddProvider(new AppCenterLoggerProvider(logLevel));

            // A null, empty or whitespace secret leaves the SDK unstarted. The logger provider
            // added above is registered either way.
            if (!string.IsNullOrWhiteSpace(appCenterSecret))
            {
                AppCenter.Start(appCenterSecret, typeof(Crashes), typeof(Analytics));
            }
        }

        /// <summary>
        /// Builds the best practice upload DTO. It trims the record's EventTime in place, so the
        /// source object changes too. Division, project and site type are resolved by matching the
        /// stored description text against the items of the document entities with those names.
        /// </summary>
        public static BestPracticeDto ToDto(this BestPractice source, List<FeatureImage> images, List<FeatureLsr> lsrs, Profile profile, IDataContainer dataContainer)
        {
            // Drops everything from the first dot onward. For example, "14:05:33.120" becomes
            // "14:05:33". The check is pos > 0, so a string with no dot (-1) or a leading dot (0)
            // is left untouched. EventTime must not be null, because IndexOf is called on it.
            var pos = source.EventTime.IndexOf(".");
            if (pos > 0) source.EventTime = source.EventTime.Substring(0, pos);
            // The entity lookup reads .Items straight off FirstOrDefault. The document must
            // therefore hold an entity with this exact name. An item whose Description does not
            // match gives null, which ToEntityDto then dereferences.
            var division = dataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "division").Items.FirstOrDefault(s => s.Description == source.Division);
            var project = dataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "project").Items.FirstOrDefault(s => s.Description == source.Project);
            var sitetype = dataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "sitetype").Items.FirstOrDefault(s => s.Description == source.SiteType);
            var userName = profile.UserName;
            if (!string.IsNullOrEmpty(profile.EmailAddress)) userName = profile.EmailAddress;
            // Latitude, longitude and accuracy are stored as text. Each one falls back to 0 when
            // it does not parse, so a blank coordinate is sent as 0 instead of failing the
            // conversion.
            var dto = new BestPracticeDto
            {
                BestPracticeId = source.BestPracticeId,
                Description = source.Description,
                Location = source.Location,
                BestPracticeDate = source.EventDate,
                ProjectDivision = division.ToEntityDto(),
                Project = project.ToEntityDto(),
                SiteType = sitetype.ToEntityDto(),
                Latitude = source.Latitude.ToDecimal(0),
                Longitude = source.Longtitude.ToDecimal(0),
                Accuracy = source.Accuracy.ToInt(0),
                Timezone = source.TimeZone,
                BestPracticeGuid = source.UniqueId,
                UserName = userName,
                ParentGuid = source.ParentGuid,
                Images = images.ToBpDto(),
                LsrItemConfigIds = lsrs.ToDto()
            };

            return dto;
        }

        /// <summary>
        /// Keeps the image order and produces one DTO per image. An empty list gives an empty list.
        /// </summary>
        public static List<BestPracticeImageDto> ToBpDto(this List<FeatureImage> source)
        {
            return source.Select(image => image.ToBpDto()).ToList();
        }

        /// <summary>
        /// Encodes the raw image bytes as a Base64 string. Convert.ToBase64String throws
        /// ArgumentNullException when Data is null.
        /// </summary>
        public static BestPracticeImageDto ToBpDto(this FeatureImage source)
        {
            return new BestPracticeImageDto
            {
                ImageData = Convert.ToBase64String(source.Data)
            };
        }

        /// <summary>
        /// Same flow as the best practice converter, plus one more lookup that maps the record's
        /// Status text to the "resolutionstatus" entity. The record's Resolution text goes into
        /// Details.
        /// </summary>
        public static CloseCallDto ToDtoV2(this CloseCall source, List<HazardImage> images, List<FeatureLsr> lsrs,
            Profile profile, IDataContainer dataContainer)
        {
            var pos = source.EventTime.IndexOf(".");
            if (pos > 0) source.EventTime = source.EventTime.Substring(0, pos);
            // Status is matched by description, not id. A status text that is missing from the
            // document gives a null item, and ToEntityDto dereferences it.
            var resolutionStatus = dataContainer.ApplicationDocument.Entities
                .FirstOrDefault(p => p.Name == "resolutionstatus").Items
                .FirstOrDefault(s => s.Description == source.Status);
            var division = dataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "division").Items
                .FirstOrDefault(s => s.Description == source.Division);
            var project = dataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "project").Items
                .FirstOrDefault(s => s.Description == source.Project);
            var sitetype = dataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "sitetype").Items
                .FirstOrDefault(s => s.Description == source.SiteType);
            var userName = profile.UserName;
            if (!string.IsNullOrEmpty(profile.EmailAddress)) userName = profile.EmailAddress;
            var dto = new CloseCallDto
            {
                CloseCallId = source.CloseCallId,
                Description = source.Description,
                Location = source.Location,
                CloseCallDate = source.EventDate,
                ResolutionState = resolutionStatus.ToEntityDto(),
                Details = source.Resolution,
                Division = division.ToEntityDto(),
                Project = project.ToEntityDto(),
                SiteType = sitetype.ToEntityDto(),
                Latitude = source.Latitude.ToDecimal(0),
                Longitude = source.Longtitude.ToDecimal(0),
                Accuracy = source.Accuracy.ToInt(0),
                Timezone = source.TimeZone,
                CloseCallGuid = source.UniqueId,
                UserName = userName,
                ParentGuid = source.ParentGuid,
                Images = images.ToDtoV2(),
                LsrItemConfigIds = lsrs.ToDto()
            };
            return dto;
        }

        /// <summary>
        /// Projects close call hazard images one for one and keeps their order.
        /// </summary>
        public static List<CloseCallImageDto> ToDtoV2(this List<HazardImage> source)
        {
            return source.Select(image => image.ToDtoV2()).ToList();
        }

        /// <summary>
        /// Base64-encodes the hazard image bytes, exactly as the other image converters do for
        /// their own DTO types.
        /// </summary>
        public static CloseCallImageDto ToDtoV2(this HazardImage source)
        {
            return new CloseCallImageDto
            {
                ImageData = Convert.ToBase64String(source.Data)
            };
        }

        /// <summary>
        /// Builds the dust assessment DTO without any lookup in the document. Every coded field is
        /// sent as an id-only described entity, and dataContainer is not read. UserName and
        /// SubmittedBy both get the email-first name.
        /// </summary>
        public static DustAssessmentDto ToDto(this DustAssessment source, Profile profile, IDataContainer dataContainer)
        {
            var userName = profile.UserName;
            if (!string.IsNullOrEmpty(profile.EmailAddress)) userName = profile.EmailAddress;
            // Only Identity is set on these described entities, so their Description stays at its
            // default. SystemAction is the fixed literal "I", as in the other answer and
            // inspection converters.
            var dto = new DustAssessmentDto
            {
                DustAssessmentId = source.DustAssessmentId,
                WorkType = source.WorkType,
                Location = source.Location,
                Project = new DescribedEntityDto { Identity = source.ProjectId },
                DateTime = source.DustAssessmentDate,
                UserName = userName,
                AssessmentStatus = new DescribedEntityDto { Identity = source.AssessmentStatus },
                Ground = new DescribedEntityDto { Identity = source.GroundId },
                Weather = new DescribedEntityDto { Identity = source.WeatherId },
                Comment = source.Comments,
                Briefed = Convert.ToBoolean(source.Briefed),
                WindDirection = new DescribedEntityDto { Identity = source.WindDirectionId },
                Distance = new DescribedEntityDto { Identity = source.DistanceId },
                ProjectDivision = new DescribedEntityDto { Identity = source.DivisionId },
                SubmittedBy = userName,
                SystemAction = "I",
                Timezone = source.TimeZone
            };
            return dto;
        }

        /// <summary>
        /// Throws ArgumentNullException, carrying the given parameter name, for null, empty or
        /// whitespace-only strings. Any other value returns normally, so callers use it as a guard
        /// statement.
        /// </summary>
        public static void IsNullEmptyOrWhitespace(this string value, string parameter)
        {
            if (string.IsNullOrWhiteSpace(value)) throw new ArgumentNullException(parameter);
        }

        /// <summary>
        /// Returns the parsed integer only when the key exists and its text parses. For example,
        /// "42" gives 42, while a missing key or "abc" gives defaultValue, which is -1 unless the
        /// caller passes another.
        /// </summary>
        public static int GetKey(this IDictionary<string, string> dictionary, string key, int defaultValue = -1)
        {
            if (dictionary.ContainsKey(key) && int.TryParse(dictionary[key], out var intValue))
                return intValue;

            return defaultValue;
        }

        /// <summary>
        /// Returns the stored string as is, including null or empty values. Only an absent key
        /// yields defaultValue, which is empty by default.
        /// </summary>
        public static string GetKey(this IDictionary<string, string> dictionary, string key, string defaultValue = "")
        {
            if (dictionary.ContainsKey(key)) return dictionary[key];

            return defaultValue;
        }

        /// <summary>
        /// Replaces only null. An empty or whitespace string is returned unchanged.
        /// </summary>
        public static string DefaultValue(this string source, string defaultValue = "")
        {
            return source ?? defaultValue;
        }

        /// <summary>
        /// Converts a document entity item into the service DTO by parsing its Identity to int.
        /// Convert.ToInt32 gives 0 for a null string and throws FormatException for non-numeric
        /// text.
        /// </summary>
        public static DescribedEntityDto ToEntityDto(this Jalrebex.Application.Document.DescribedEntityDto source)
        {
            return new DescribedEntityDto
            {
                Identity = Convert.ToInt32(source.Identity),
                Description = source.Description
            };
        }

        /// <summary>
        /// Parses with the current culture's number rules. Null, empty or unparsable text returns
        /// defaultValue instead of throwing.
        /// </summary>
        public static decimal ToDecimal(this string value, decimal defaultValue)
        {
            if (!decimal.TryParse(value, out var result))
                return defaultValue;
            return result;
        }

        /// <summary>
        /// Rewrites every Unicode decimal digit in the string as the matching native digit of the
        /// culture, and passes all other characters through. A null source returns null, and a null
        /// culture means the current culture.
        /// </summary>
        public static string ConvertNumerals(
            this string source,
            CultureInfo culture = null)
        {
            if (source == null)
                return null;
            if (culture == null)
                culture = CultureInfo.CurrentCulture;

            // Falls back to the invariant culture's digit set when the culture lists fewer than
            // ten native digits. Indexes 0 to 9 are then always available below.
            var digits = culture.NumberFormat.NativeDigits.Length >= 10
                ? culture.NumberFormat.NativeDigits
                : CultureInfo.InvariantCulture.NumberFormat.NativeDigits;

            // GetNumericValue returns a double, and adding 0.5 before the cast rounds it to the
            // nearest whole number. For example, an Arabic-Indic three gives 3.0, which becomes
            // index 3 and picks digits[3]. For the invariant culture that is "3".
            return string.Concat(source.Select(c => char.IsDigit(c) ? digits[(int) (char.GetNumericValue(c) + 0.5)] : c.ToString()));
        }


        /// <summary>
        /// Innovation records resolve only the division, by description, after the same EventTime
        /// trim as the other event converters. No images or LSR links are attached.
        /// </summary>
        public static InnovationDto ToDto(this Innovation source, Profile profile, IDataContainer dataContainer)
        {
            var pos = source.EventTime.IndexOf(".");
            if (pos > 0) source.EventTime = source.EventTime.Substring(0, pos);
            var division = dataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "division").Items
                .FirstOrDefault(s => s.Description == source.Division);
            var userName = profile.UserName;
            if (!string.IsNullOrEmpty(profile.EmailAddress)) userName = profile.EmailAddress;
            var dto = new InnovationDto
            {
                InnovationId = source.InnovationId,
                Description = source.Description,
                BenefitsAndGains = source.BenefitsAndGains,
                InnovationDate = source.EventDate,
                ProjectDivision = division.ToEntityDto(),
                Timezone = source.TimeZone,
                InnovationGuid = source.UniqueId,
                UserName = userName
            };
            return dto;
        }

        /// <summary>
        /// Flattens LSR links to their config ids. Order and any duplicates are kept as they are.
        /// </summary>
        public static List<int> ToDto(this List<FeatureLsr> source)
        {
            return source.Select(lsr => lsr.ToDto()).ToList();
        }

        public static int ToDto(this FeatureLsr source)
        {
            return source.LsrItemConfigId;
        }

        /// <summary>
        /// Maps the stored profile to the in-memory structure. A null Server or Service falls back
        /// to the AppConfig values, and the UPN is derived from the user name.
        /// </summary>
        public static Jalrebex.Selmenex.Domain.Structures.Profile ToStructure(this Jalrebex.Selmenex.Domain.Sqlite.Profile source)
        {
            var upn = "";
            // The UPN is the upper-cased user name followed by AppConfig.UpnDomain. For example,
            // "jsmith" gives "JSMITH" plus that domain. A null user name leaves the UPN empty.
            if (source.UserName != null) upn = source.UserName.ToUpper() + AppConfig.UpnDomain;
            return new Jalrebex.Selmenex.Domain.Structures.Profile
            {
                UserName = source.UserName,
                Domain = source.Domain,
                Server = source.Server ?? AppConfig.Server,
                Service = source.Service ?? AppConfig.EnvironmentAnon,
                AsUser = source.AsUser,
                Id = source.Id,
                FirstName = source.FirstName,
                LastName = source.LastName,
                Company = source.Company,
                ContactNumber = source.ContactNumber,
                EmailAddress = source.EmailAddress,
                Token = source.Token,
                Verified = source.Verified,
                DocumentsConfigName = source.DocumentsConfigName,
                UPN = upn,
                Valid = source.Valid
            };
        }

        /// <summary>
        /// Maps the structure back to the storage form. DocumentsConfigName is always written as
        /// empty and Password as null, and the derived UPN is not stored. A round trip through
        /// ToStructure therefore loses those values.
        /// </summary>
        public static Jalrebex.Selmenex.Domain.Sqlite.Profile FromStructure(this Jalrebex.Selmenex.Domain.Structures.Profile source)
        {
            return new Jalrebex.Selmenex.Domain.Sqlite.Profile
            {
                UserName = source.UserName,
                Domain = source.Domain,
                Server = source.Server,
                Service = source.Service,
                AsUser = source.AsUser,
                Id = source.Id,
                FirstName = source.FirstName,
                LastName = source.LastName,
                Company = source.Company,
                ContactNumber = source.ContactNumber,
                EmailAddress = source.EmailAddress,
                Token = source.Token,
                Verified = source.Verified,
                DocumentsConfigName = string.Empty,
                Valid = source.Valid,
                Password = null
            };
        }

        /// <summary>
        /// Creates a blank T and passes it to the profile's own Clone method. The result is cast
        /// back to T, which throws InvalidCastException if Clone returns an object of another type.
        /// </summary>
        public static T Clone<T>(this T source) where T : Jalrebex.Selmenex.Domain.Structures.Profile, new()
        {
            var target = new T();
            return (T)source.Clone(target);
        }

        /// <summary>
        /// Delegates to the static Profile.AreEqual so that it can be called in instance style.
        /// </summary>
        public static bool AreEqual(this Jalrebex.Selmenex.Domain.Structures.Profile source, Jalrebex.Selmenex.Domain.Structures.Profile other)
        {
            return Jalrebex.Selmenex.Domain.Structures.Profile.AreEqual(source, other);
        }

        /// <summary>
        /// Copies a process result field by field into an existing target. Both arguments must be
        /// non-null, or ArgumentNullException is thrown with their names.
        /// </summary>
        public static void CopyProcessResult(this IProcessResult source, IProcessResult target)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (target == null)
                throw new ArgumentNullException("target");

            target.Start = source.Start;
            target.Complete = source.Complete;
            target.Success = source.Success;
            target.Data = source.Data;
            target.Index = source.Index;
            target.Name = source.Name;
            target.DataType = source.DataType;
            // The target gets a new exception whose inner exception is the source exception's
            // InnerException, not the source exception itself. When the source has no exception,
            // the target's existing Exception is left as it was.
            if (source.Exception != null) target.Exception = new Exception("Result Exception", source.Exception.InnerException);
            // Copies Messages into a new list, so later changes to either list do not affect the
            // other. A null Messages list makes the List constructor throw ArgumentNullException.
            target.Messages = new List<string>(source.Messages);
            target.CanContinue = source.CanContinue;
        }

        /// <summary>
        /// Safety brief conversion follows the best practice path: trim EventTime, resolve
        /// division, project and site type by description, then attach images and LSR ids. It also
        /// adds NumberBriefed and AdditionalModerator.
        /// </summary>
        public static SafetyBriefDto ToDto(this SafetyBrief source, List<FeatureImage> images, List<FeatureLsr> lsrs, Profile profile, IDataContainer dataContainer)
        {
            var pos = source.EventTime.IndexOf(".");
            if (pos > 0) source.EventTime = source.EventTime.Substring(0, pos);
            var division = dataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "division").Items
                .FirstOrDefault(s => s.Description == source.Division);
            var project = dataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "project").Items
                .FirstOrDefault(s => s.Description == source.Project);
            var sitetype = dataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "sitetype").Items
                .FirstOrDefault(s => s.Description == source.SiteType);
            var userName = profile.UserName;
            if (!string.IsNullOrEmpty(profile.EmailAddress)) userName = profile.EmailAddress;
            var dto = new SafetyBriefDto
            {
                SafetyBriefId = source.Id,
                Description = source.Description,
                Location = source.Location,
                SafetyBriefDate = source.EventDate,
                ProjectDivision = division.ToEntityDto(),
                Project = project.ToEntityDto(),
                SiteType = sitetype.ToEntityDto(),
                Latitude = source.Latitude.ToDecimal(0),
                Longitude = source.Longtitude.ToDecimal(0),
                Accuracy = source.Accuracy.ToInt(0),
                Timezone = source.TimeZone,
                NumberBriefed = source.NumberBriefed,
                AdditionalModerator = source.AdditionalModerator,
                MessageGuid = source.UniqueId,
                UserName = userName,
                Images = images.ToSbDto(),
                LsrItemConfigIds = lsrs.ToDto()
            };

            return dto;
        }

        /// <summary>
        /// Projects feature images into safety brief image DTOs and keeps their order.
        /// </summary>
        public static List<SafetyBriefImageDto> ToSbDto(this List<FeatureImage> source)
        {
            return source.Select(image => image.ToSbDto()).ToList();
        }

        /// <summary>
        /// Base64-encodes the image bytes for the safety brief DTO.
        /// </summary>
        public static SafetyBriefImageDto ToSbDto(this FeatureImage source)
        {
            return new SafetyBriefImageDto
            {
                ImageData = Convert.ToBase64String(source.Data)
            };
        }

        /// <summary>
        /// Builds a safety conversation DTO. Project and conversation type are resolved by
        /// description, and the comma-separated VerificationOptions become option DTOs. The DTO's
        /// State is fixed at identity 1, and ParentGuid takes the record's Guid while
        /// SafetyConversationGuid takes UniqueId.
        /// </summary>
        public static SafetyConversationDto ToDtoV2(this SafetyConversation source, Profile profile,
            IDataContainer dataContainer)
        {
            var project = dataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "project").Items
                .FirstOrDefault(s => s.Description == source.Project);
            var conversationType = dataContainer.ApplicationDocument.Entities
                .FirstOrDefault(p => p.Name == "conversationtype").Items
                .FirstOrDefault(s => s.Description == source.ConversationType);
            // Splits on commas with no trimming. For "A,B" both "A" and "B" can match, but "A, B"
            // yields " B", which matches no item unless the description also starts with a space.
            // VerificationOptions must not be null.
            var options = source.VerificationOptions.Split(',').ToList();
            // The result is lazy and follows the document's item order, not the order written in
            // VerificationOptions. It is enumerated once, inside ToEntityDto.
            var documentEntities = dataContainer.ApplicationDocument.Entities
                .FirstOrDefault(p => p.Name == "verificationoption").Items.Where(s => options.Contains(s.Description));
            var userName = profile.UserName;
            if (!string.IsNullOrEmpty(profile.EmailAddress)) userName = profile.EmailAddress;
            var entity = new SafetyConversationDto
            {
                ConversationDate = source.ConversationDate,
                ConversationHeldWith = source.ConversationHeldWith,
                ConversationType = conversationType.ToEntityDto(),
                ConversationOptions = documentEntities.ToEntityDto(),
                ConversationResult = source.ConversationResult,
                Project = project.ToEntityDto(),
                Timezone = source.TimeZone,
                State = new DescribedEntityDto {Identity = 1},
                SafetyConversationGuid = source.UniqueId,
                AccompaniedBy = source.AccompaniedBy,
                ParentGuid = source.Guid,
                Location = source.Location,
                UserName = userName
            };

            return entity;
        }

        /// <summary>
        /// Carries back only the server-assigned conversation id. All other fields of the new
        /// record stay at their defaults.
        /// </summary>
        public static SafetyConversation FromDtoV2(this SafetyConversationDto source)
        {
            return new SafetyConversation
            {
                SafetyConversationId = source.SafetyConversationId
            };
        }

        /// <summary>
        /// Turns document option items into conversation option DTOs. Each Identity is parsed with
        /// Convert.ToInt32, and item order is kept.
        /// </summary>
        public static List<SafetyConversationOptionDto> ToEntityDto(
            this IEnumerable<Jalrebex.Application.Document.DescribedEntityDto> source)
        {
            var list = new List<SafetyConversationOptionDto>();
            foreach (var d in source)
                list.Add(new SafetyConversationOptionDto
                {
                    VerificationOptionId = Convert.ToInt32(d.Identity),
                    Description = d.Description
                });
            return list;
        }

        /// <summary>
        /// Builds the safety exchange DTO. Only the project is looked up by description. The
        /// behaviours are grouped by type through the list overload below, and images and location
        /// fields are attached. Unlike the other records, the longitude here is read from a
        /// property spelled Longitude.
        /// </summary>
        public static SafetyExchangeDto ToDto(this SafetyExchange source, List<FeatureImage> images, List<SafetyExchangeBehaviour> safetyExchangeBehaviours, Profile profile, IDataContainer dataContainer)
        {
            var project = dataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "project").Items
                .FirstOrDefault(s => s.Description == source.Project);
            var userName = profile.UserName;
            if (!string.IsNullOrEmpty(profile.EmailAddress)) userName = profile.EmailAddress;
            var entity = new SafetyExchangeDto
            {
                ConversationDate = source.ConversationDate,
                ConversationHeldWith = source.ConversationHeldWith,
                ConversationResult = source.ConversationResult,
                Project = project.ToEntityDto(),
                Timezone = source.TimeZone,
                State = new DescribedEntityDto {Identity = 1},
                MessageGuid = source.UniqueId,
                AccompaniedBy = source.AccompaniedBy,
                ParentGuid = source.Guid,
                Location = source.Location,
                UserName = userName,
                Behaviours = safetyExchangeBehaviours.ToDto(userName),
                Accuracy = source.Accuracy.ToInt(0),
                Latitude = source.Latitude.ToDecimal(0),
                Longitude = source.Longitude.ToDecimal(0),
                Images = images.ToSafetyExchangeImageDto()
            };

            return entity;
        }

        /// <summary>
        /// Groups the behaviours by BehaviourTypeId, producing one DTO per type that lists every
        /// config id of that type. For example, rows (type 2, config 10), (type 2, config 11) and
        /// (type 5, config 12) give two DTOs: type 2 with configs 10 and 11, and type 5 with config
        /// 12.
        /// </summary>
        public static List<SafetyExchangeBehaviourDto> ToDto(this List<SafetyExchangeBehaviour> source, string user)
        {
            // Distinct keeps the types in the order they first appear, so the output follows the
            // input order of the first row of each type.
            var list = source.Select(p => p.BehaviourTypeId).Distinct().ToList();
            var seList = new List<SafetyExchangeBehaviourDto>();
            foreach (var typeId in list)
            {
                var behaviourSafetyConfigDtos = new List<SafetyBehaviourConfigDto>();
                var behaviourSafetyExchangeConfigIds =
                    source.Where(bt => bt.BehaviourTypeId == typeId).ToList();
                foreach (var safetyExchangeBehaviour in behaviourSafetyExchangeConfigIds)
                    behaviourSafetyConfigDtos.Add(new SafetyBehaviourConfigDto
                    {
                        SafetyBehaviourConfigId = safetyExchangeBehaviour.ConfigId
                    });
                // The first row of the group supplies the DTO's exchange id, type and comment.
                // Comments on the other rows of the same type are not sent. The group is never
                // empty, because every type id was taken from the source.
                seList.Add(behaviourSafetyExchangeConfigIds.FirstOrDefault().ToDto(behaviourSafetyConfigDtos, user));
            }

            return seList;
        }

        /// <summary>
        /// Builds one behaviour DTO from a representative row together with the config list already
        /// collected for its type.
        /// </summary>
        public static SafetyExchangeBehaviourDto ToDto(this SafetyExchangeBehaviour source,
            List<SafetyBehaviourConfigDto> configs, string user)
        {
            var dto = new SafetyExchangeBehaviourDto()
            {
                SafetyExchangeId = source.SafetyExchangeId,
                BehaviourTypeId = source.BehaviourTypeId,
                Comment = source.Comments,
                SystemAction = "I",
                UserName = user,
                SafetyBehaviourConfigs = configs
            };
            return dto;
        }

        /// <summary>
        /// Carries back only the server-assigned exchange id. All other fields of the new record
        /// stay at their defaults.
        /// </summary>
        public static SafetyExchange FromDto(this SafetyExchangeDto source)
        {
            return new SafetyExchange
            {
                SafetyExchangeId = source.SafetyExchangeId
            };
        }

        /// <summary>
        /// Projects feature images into safety exchange image DTOs and keeps their order.
        /// </summary>
        public static List<SafetyExchangeImageDto> ToSafetyExchangeImageDto(this List<FeatureImage> source)
        {
            return source.Select(image => image.ToSafetyExchangeImageDto()).ToList();
        }

        /// <summary>
        /// Base64-encodes the image bytes for the safety exchange DTO.
        /// </summary>
        public static SafetyExchangeImageDto ToSafetyExchangeImageDto(this FeatureImage source)
        {
            return new SafetyExchangeImageDto
            {
                ImageData = Convert.ToBase64String(source.Data)
            };
        }

        /// <summary>
        /// Safety inspections resolve division and project by numeric id instead of by description.
        /// Each answer is converted with the submitting user's name, and images are attached.
        /// </summary>
        public static SafetyInspectionDto ToDto(this SafetyInspection source, List<FeatureImage> images, List<SafetyInspectionAnswer> questions,
            Profile profile, IDataContainer dataContainer)
        {
            var userName = profile.UserName;
            if (!string.IsNullOrEmpty(profile.EmailAddress)) userName = profile.EmailAddress;
            // int.Parse runs on each item's Identity until a match is found. Any non-numeric
            // identity reached before the match throws FormatException. When no id matches, the
            // result is null and ToEntityDto dereferences it.
            var division = dataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "division").Items
                .FirstOrDefault(s => int.Parse(s.Identity) == source.DivisionId);
            var project = dataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "project").Items
                .FirstOrDefault(s => int.Parse(s.Identity) == source.ProjectId);
            var dto = new SafetyInspectionDto
            {
                SafetyInspectionId = source.SafetyInspectionId,
                Location = source.Location,
                SiteManager = source.SiteManager,
                Project = project.ToEntityDto(),
                DateTime = source.InspectionDate,
                UserName = userName,
                ProjectDivision = division.ToEntityDto(),
                SubmittedBy = userName,
                SystemAction = "I",
                Timezone = source.TimeZone,
                Answers = questions.ToDtoV2(userName),
                Images = images.ToSiDto()
            };
            return dto;
        }

        /// <summary>
        /// Projects feature images into safety inspection image DTOs and keeps their order.
        /// </summary>
        public static List<SafetyInspectionImageDto> ToSiDto(this List<FeatureImage> source)
        {
            return source.Select(image => image.ToSiDto()).ToList();
        }

        /// <summary>
        /// Base64-encodes the image bytes for the safety inspection DTO.
        /// </summary>
        public static SafetyInspectionImageDto ToSiDto(this FeatureImage source)
        {
            return new SafetyInspectionImageDto
            {
                ImageData = Convert.ToBase64String(source.Data)
            };
        }

        /// <summary>
        /// Converts each stored answer into a question DTO stamped with the same user, keeping
        /// answer order.
        /// </summary>
        public static List<SafetyInspectionQuestionDto> ToDtoV2(this List<SafetyInspectionAnswer> source, string user)
        {
            return source.Select(questions => questions.ToDtoV2(user)).ToList();
        }

        /// <summary>
        /// Maps the stored answer id to SafetyInspectionQuestionId and the config id to
        /// SIQuestionConfigId, with the fixed "I" system action.
        /// </summary>
        public static SafetyInspectionQuestionDto ToDtoV2(this SafetyInspectionAnswer source, string user)
        {
            var dto = new SafetyInspectionQuestionDto
            {
                Answer = source.Answer,
                Comment = source.Comments,
                SIQuestionConfigId = source.ConfigId,
                SafetyInspectionQuestionId = source.SafetyInspectionAnswerId,
                SafetyInspectionId = source.SafetyInspectionId,
                SystemAction = "I",
                UserName = user
            };
            return dto;
        }

        /// <summary>
        /// Starter brief conversion matches the safety brief path: trim EventTime, resolve three
        /// entities by description, then attach NumberBriefed, images and LSR ids. It has no
        /// moderator field.
        /// </summary>
        public static StarterBriefDto ToDto(
            this StarterBrief source,
            List<FeatureImage> images,
            List<FeatureLsr> lsrs,
            Profile profile,
            IDataContainer dataContainer)
        {
            var pos = source.EventTime.IndexOf(".");
            if (pos > 0) source.EventTime = source.EventTime.Substring(0, pos);
            var division = dataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "division").Items
                .FirstOrDefault(s => s.Description == source.Division);
            var project = dataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "project").Items
                .FirstOrDefault(s => s.Description == source.Project);
            var sitetype = dataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "sitetype").Items
                .FirstOrDefault(s => s.Description == source.SiteType);
            var userName = profile.UserName;
            if (!string.IsNullOrEmpty(profile.EmailAddress)) userName = profile.EmailAddress;
            var dto = new StarterBriefDto
            {
                StarterBriefId = source.Id,
                Description = source.Description,
                Location = source.Location,
                StarterBriefDate = source.EventDate,
                ProjectDivision = division.ToEntityDto(),
                Project = project.ToEntityDto(),
                SiteType = sitetype.ToEntityDto(),
                Latitude = source.Latitude.ToDecimal(0),
                Longitude = source.Longtitude.ToDecimal(0),
                Accuracy = source.Accuracy.ToInt(0),
                Timezone = source.TimeZone,
                NumberBriefed = source.NumberBriefed,
                MessageGuid = source.UniqueId,
                UserName = userName,
                Images = images.ToStarterBriefImageDto(),
                LsrItemConfigIds = lsrs.ToDto()
            };

            return dto;
        }

        /// <summary>
        /// Projects feature images into starter brief image DTOs and keeps their order.
        /// </summary>
        public static List<StarterBriefImageDto> ToStarterBriefImageDto(this List<FeatureImage> source)
        {
            return source.Select(image => image.ToStarterBriefImageDto()).ToList();
        }

        /// <summary>
        /// Base64-encodes the image bytes for the starter brief DTO.
        /// </summary>
        public static StarterBriefImageDto ToStarterBriefImageDto(this FeatureImage source)
        {
            return new StarterBriefImageDto
            {
                ImageData = Convert.ToBase64String(source.Data)
            };
        }

        /// <summary>
        /// Vehicle inspections resolve division, project and vehicle status by numeric id, and
        /// always send an empty Location. PersonalVehicle is parsed with bool.Parse, which accepts
        /// only "True" or "False" in any letter case, ignores surrounding whitespace, and throws on
        /// anything else.
        /// </summary>
        public static VehicleInspectionDto ToDto(this VehicleInspection source, List<VehicleInspectionAnswer> questions, Profile profile, IDataContainer dataContainer)
        {
            var userName = profile.UserName;
            if (!string.IsNullOrEmpty(profile.EmailAddress)) userName = profile.EmailAddress;
            var division = dataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "division").Items
                .FirstOrDefault(s => int.Parse(s.Identity) == source.DivisionId);
            var project = dataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "project").Items
                .FirstOrDefault(s => int.Parse(s.Identity) == source.ProjectId);
            var status = dataContainer.ApplicationDocument.Entities.FirstOrDefault(p => p.Name == "vehiclestatus").Items
                .FirstOrDefault(s => int.Parse(s.Identity) == source.VehicleStatusId);
            var dto = new VehicleInspectionDto
            {
                VehicleInspectionId = source.VehicleInspectionId,
                Status = status.ToEntityDto(),
                Project = project.ToEntityDto(),
                DateTime = source.InspectionDate,
                UserName = userName,
                ProjectDivision = division.ToEntityDto(),
                SubmittedBy = userName,
                SystemAction = "I",
                Timezone = source.TimeZone,
                Location = string.Empty,
                Registration = source.VehicleReg,
                PersonalVehicle = bool.Parse(source.PersonalVehicle),
                Answers = questions.ToDtoV2(userName)
            };
            return dto;
        }

        /// <summary>
        /// Converts each vehicle answer with the given user, keeping order.
        /// </summary>
        public static List<VehicleInspectionQuestionDto> ToDtoV2(this List<VehicleInspectionAnswer> source, string user)
        {
            return source.Select(questions => questions.ToDtoV2(user)).ToList();
        }

        /// <summary>
        /// Maps the stored answer id and config id onto the vehicle question DTO, with the fixed
        /// "I" system action.
        /// </summary>
        public static VehicleInspectionQuestionDto ToDtoV2(this VehicleInspectionAnswer source, string user)
        {
            var dto = new VehicleInspectionQuestionDto
            {
                Answer = source.Answer,
                Comment = source.Comments,
                VIQuestionConfigId = source.ConfigId,
                VehicleInspectionQuestionId = source.VehicleInspectionAnswerId,
                VehicleInspectionId = source.VehicleInspectionId,
                SystemAction = "I",
                UserName = user
            };
            return dto;
        }

        /// <summary>
        /// A non-blank email address alone makes the profile valid. Without one, domain, user name
        /// and server must all be non-blank. For example, a profile with no email but a domain and
        /// user name and a blank server is invalid.
        /// </summary>
        public static bool IsValid(this IProfile profile)
        {
            if (!string.IsNullOrWhiteSpace(profile.EmailAddress))
                return true;
            if (string.IsNullOrWhiteSpace(profile.Domain))
                return false;
            if (string.IsNullOrWhiteSpace(profile.UserName))
                return false;

            if (string.IsNullOrWhiteSpace(profile.Server))
                return false;

            return true;
        }

        /// <summary>
        /// Builds the credential string from domain, user name and password. A null profile throws
        /// ArgumentNullException.
        /// </summary>
        public static string GetCredentials(this Jalrebex.Selmenex.Domain.Structures.Profile profile)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");

            return Credentials.GetCredentials(profile.Domain, profile.UserName, profile.Password);
        }

        /// <summary>
        /// Composes protocol, the profile's own server, the service path chosen for the anonymous
        /// or the normal environment, and then navigationUrl, appended with no separator added
        /// here. Both profile and navigationUrl are required.
        /// </summary>
        public static string BuildServiceUrl(
            this Jalrebex.Selmenex.Domain.Structures.Profile profile,
            string navigationUrl, bool anon)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");

            // Rejects a blank navigation path with ArgumentNullException before any URL text is
            // built.
            navigationUrl.IsNullEmptyOrWhitespace("navigationUrl");

            var url = "";
            if (anon)
                url = $"{AppConfig.Protocol}://{profile.Server}/{ServiceUrlHelper.GetServiceUrl(AppConfig.ServiceBaseSelmenex, AppConfig.EnvironmentAnon)}{navigationUrl}";
            else
                url = $"{AppConfig.Protocol}://{profile.Server}/{ServiceUrlHelper.GetServiceUrl(AppConfig.ServiceBaseSelmenex, AppConfig.Environment)}{navigationUrl}";

            return url;
        }

        /// <summary>
        /// Same shape as BuildServiceUrl, but the host always comes from AppConfig.ServerV2 and the
        /// path from GetServiceUrlV2. The profile is only checked for null, and its Server value is
        /// not used.
        /// </summary>
        public static string BuildServiceUrlV2(
            this Jalrebex.Selmenex.Domain.Structures.Profile profile,
            string navigationUrl, bool anon)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");

            navigationUrl.IsNullEmptyOrWhitespace("navigationUrl");

            var url = "";
            if (anon)
                url =
                    $"{AppConfig.Protocol}://{AppConfig.ServerV2}/{ServiceUrlHelper.GetServiceUrlV2(AppConfig.ServiceBaseV2, AppConfig.EnvironmentAnon)}{navigationUrl}";
            else
                url = $"{AppConfig.Protocol}://{AppConfig.ServerV2}/{ServiceUrlHelper.GetServiceUrlV2(AppConfig.ServiceBaseV2, AppConfig.Environment)}{navigationUrl}";
           
            return url;
        }

        /// <summary>
        /// Sets the Authorization header through the indexer, which replaces any existing value. It
        /// returns the same collection so calls can be chained.
        /// </summary>
        public static WebHeaderCollection AddAuthorisationHeader(
            this WebHeaderCollection webHeaderCollection,
            Jalrebex.Selmenex.Domain.Structures.Profile profile)
        {
            if (webHeaderCollection == null)
                throw new ArgumentNullException("webHeaderCollection");
            if (profile == null)
                throw new ArgumentNullException("profile");

            webHeaderCollection[HttpRequestHeader.Authorization] = Credentials.GetBasicAuthentication(profile);
            return webHeaderCollection;
        }

        /// <summary>
        /// Downloads bytes from the URI. Basic authorisation is set on the client's defaults only
        /// when the URI text, lower-cased, does not contain ".public". For those public URIs, any
        /// Authorization header left on the client by an earlier call is still sent.
        /// </summary>
        public static async Task<byte[]> GetByteArraySync(
            this Jalrebex.Selmenex.Domain.Structures.Profile profile,
            HttpClient webClient, Uri uri)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");
            if (webClient == null)
                throw new ArgumentNullException("webClient");
            if (uri == null)
                throw new ArgumentNullException("uri");
            if (!uri.ToString().ToLower().Contains(".public"))
            {
                webClient.DefaultRequestHeaders.Authorization = profile.GetAuthorizationHeader();
            }

            // Awaits the download itself, so HTTP error statuses surface as the exception thrown
            // by GetByteArrayAsync.
            return await webClient.GetByteArrayAsync(uri);
        }

        /// <summary>
        /// Posts content with Basic authorisation on the client's defaults and the file name added
        /// as a "fileName" header.
        /// </summary>
        public static async Task<HttpResponseMessage> PostByteArraySync(
            this Jalrebex.Selmenex.Domain.Structures.Profile profile,
            HttpClient webClient, Uri uri, HttpContent content, string fileName)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");
            if (webClient == null)
                throw new ArgumentNullException("webClient");
            if (uri == null)
                throw new ArgumentNullException("uri");

            // The authorisation header goes on the shared client, so it persists for later
            // requests made with the same HttpClient.
            webClient.DefaultRequestHeaders.Authorization = profile.GetAuthorizationHeader();
            // The name goes on this request alone, not on the client's default headers.
            var request = new HttpRequestMessage(HttpMethod.Post, uri) { Content = content };
            request.Headers.Add("fileName", fileName);

            return await webClient.SendAsync(request);
        }

        /// <summary>
        /// Posts the content with Basic authorisation set on the client's defaults. It returns the
        /// raw response without checking its status code.
        /// </summary>
        public static async Task<HttpResponseMessage> PostByteArraySync(
            this Jalrebex.Selmenex.Domain.Structures.Profile profile,
            HttpClient webClient, Uri uri, HttpContent content)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");
            if (webClient == null)
                throw new ArgumentNullException("webClient");
            if (uri == null)
                throw new ArgumentNullException("uri");

            webClient.DefaultRequestHeaders.Authorization = profile.GetAuthorizationHeader();

            return await webClient.PostAsync(uri, content);
        }

        /// <summary>
        /// Wraps GetCredentials in a "Basic" scheme header, so a null profile is rejected here
        /// before any credentials are built.
        /// </summary>
        public static AuthenticationHeaderValue GetAuthorizationHeader(
            this Jalrebex.Selmenex.Domain.Structures.Profile profile)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");

            return new AuthenticationHeaderValue("Basic", profile.GetCredentials());
        }
    }
}
