/*
 * Registers the app's services with the Microsoft dependency injection container. Query services,
 * shared infrastructure and controllers are added by fixed methods, and each optional feature is
 * added by name through AddFeature. Every feature adds the same four parts: a singleton file
 * connection whose path sits in the user's Documents folder, scoped query and command services,
 * and a singleton controller. That controller is also exposed as another IDataSync entry, so sync
 * code can enumerate every enabled feature. Several factories read static state such as
 * App.Profile, AppConfig and StartUp.ServiceProvider, and they read it when the service is first
 * resolved, not when it is registered.
 */
using Jalrebex.Selmenex.CommandServices;
using Jalrebex.Selmenex.ConnectionServices;
using Jalrebex.Selmenex.Controllers;
using Jalrebex.Selmenex.Core;
using Jalrebex.Selmenex.Core.Authentication.Controllers;
using Jalrebex.Selmenex.Core.CommandServices;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Core.ConnectionServices;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Core.QueryServices;
using Jalrebex.Selmenex.QueryServices;
using Jalrebex.Selmenex.Services;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.IO;

namespace Jalrebex.Selmenex
{
    /// <summary>
    /// Holds only static registration helpers, so several of them may be called on the same
    /// collection and their registrations add up.
    /// </summary>
    public static class ServiceCollectionExtension
    {
        private const string CurrentApFolder = "selmenex_0_0_1";
        /// <summary>
        /// Registers nine query services as singletons and two as scoped; a singleton instance is
        /// shared by all consumers, while a scoped one is created once per scope.
        /// </summary>
        public static void AddQueryServices(this IServiceCollection serviceCollection)
        {
            serviceCollection.AddSingleton<ICompanyQueryService, CompanyQueryService>();
            serviceCollection.AddSingleton<IDivisionQueryService, DivisionQueryService>();
            serviceCollection.AddSingleton<IProjectQueryService, ProjectQueryService>();
            serviceCollection.AddSingleton<IOrganizationalQueryService, OrganizationalQueryService>();
            serviceCollection.AddSingleton<ILifeSavingRulesQueryService, LifeSavingRulesQueryService>();
            serviceCollection.AddSingleton<IBehaviourTypeQueryService, BehaviourTypeQueryService>();
            serviceCollection.AddSingleton<ISafetyBehaviourHeaderQueryService, SafetyBehaviourHeaderQueryService>();
            serviceCollection.AddSingleton<ISafetyBehaviourItemQueryService, SafetyBehaviourItemQueryService>();
            serviceCollection.AddSingleton<ISafetyBehaviourConfigurationQueryService, SafetyBehaviourConfigurationQueryService>();
            // Config and profile queries are scoped, unlike the rest, so each scope gets its own
            // instance alongside the scoped config and profile command services.
            serviceCollection.AddScoped<IConfigQueryService, ConfigQueryService>();
            serviceCollection.AddScoped<IProfileQueryService, ProfileQueryService>();
        }
        public static void AddApplicationControllers(this IServiceCollection serviceCollection)
        {
            // Rejects a null collection up front instead of failing on the first AddSingleton
            // call.
            if (serviceCollection == null)
            {
                throw new ArgumentNullException(nameof(serviceCollection));
            }
            // App.Profile is read inside the factory, so DataContainer gets whatever profile is
            // set when IDataContainer is first requested, and keeps that value afterwards.
            serviceCollection.AddSingleton<IDataContainer>( s=> new DataContainer(App.Profile));
            // GetService returns null when no non-generic ILogger is registered, so
            // DataStoreController can receive a null logger.
            serviceCollection.AddSingleton<IDataStoreController>(s => new DataStoreController(s.GetService<Microsoft.Extensions.Logging.ILogger>()));
            // A single HttpClient is created and shared by every user of ISelmenexHttpClient for the
            // app's lifetime.
            serviceCollection.AddSingleton<ISelmenexHttpClient>(s => new SelmenexHttpClient(new System.Net.Http.HttpClient()));
            // Resolves through the static StartUp.ServiceProvider rather than the factory's own
            // provider s, so that property must already be set when ITestHelper is first
            // requested.
            serviceCollection.AddSingleton<ITestHelper>(s => new TestHelper(StartUp.ServiceProvider.GetService<ISelmenexHttpClient>()));
            // Also depends on StartUp.ServiceProvider, and captures StartUp.JsonSerializerSettings
            // as it stands at the first resolution.
            serviceCollection.AddSingleton<ICommunicationHelper>(s => new CommunicationHelper(StartUp.ServiceProvider.GetService<ISelmenexHttpClient>(), StartUp.JsonSerializerSettings, StartUp.ServiceProvider.GetService<IDataContainer>()));
            // Each connection gets both the bare database name from AppConfig and the full path
            // that CreateConnectionString builds from it; an empty name throws only when the
            // connection is resolved.
            serviceCollection.AddSingleton<IConfigConnection>(s => new ConfigConnection(AppConfig.ConfigDb, CreateConnectionString(AppConfig.ConfigDb)));
            serviceCollection.AddSingleton<IProfileConnection>(s => new ProfileConnection(AppConfig.Profile, CreateConnectionString(AppConfig.Profile)));
            // Command services are scoped like their config and profile query counterparts.
            serviceCollection.AddScoped<IConfigCommandService, ConfigCommandService>();
            serviceCollection.AddScoped<IProfileCommandService, ProfileCommandService>();
            // These controllers are built by the container through their constructors, so their
            // dependencies must be registered by the time they are resolved.
            serviceCollection.AddSingleton<IOrganizationalController, OrganizationalController>();
            serviceCollection.AddSingleton<ISafetyBehaviourController, SafetyBehaviourController>();
            serviceCollection.AddSingleton<IConfigController, ConfigController>();
            serviceCollection.AddSingleton<IProfileController, ProfileController>();
            serviceCollection.AddSingleton<IAccountValidationController, AccountValidationController>();
            serviceCollection.AddSingleton<IAuthService, AuthService>();
            serviceCollection.AddSingleton<IMeController, Me.MeController>();
        }
        /// <summary>
        /// Matching is exact and case sensitive: "CloseCall" or an unknown name registers nothing
        /// and raises no error. Calling it twice with the same name duplicates every registration,
        /// so GetService returns the last one and IDataSync enumeration yields that controller
        /// twice. For example, "closecall" followed by "innovation" leaves two IDataSync entries.
        /// </summary>
        public static void AddFeature(this IServiceCollection serviceCollection, string feature)
        {
            // A null feature matches no case label, so it falls through silently.
            switch (feature)
            {
                case "bestpractice":
                    AddBestPractice(serviceCollection);
                    break;
                case "closecall":
                    AddCloseCall(serviceCollection);
                    break;
                case "dustassessment":
                    AddDustAssessment(serviceCollection);
                    break;
                case "safetyconversation":
                    AddSafetyConversation(serviceCollection);
                    break;
                case "innovation":
                    AddInnovation(serviceCollection);
                    break;
                case "safetyinspection":
                    AddSafetyInspection(serviceCollection);
                    break;
                case "safetybrief":
                    AddSafetyBrief(serviceCollection);
                    break;
                case "starterbrief":
                    AddStarterBrief(serviceCollection);
                    break;
                case "safetyexchange":
                    AddSafetyExchange(serviceCollection);
                    break;
                case "vehicleinspection":
                    AddVehicleInspection(serviceCollection);
                    break;
            }
        }

        public static void AddApplicationDocumentControllers(this IServiceCollection serviceCollection)
        {
            // The container builds ApplicationDocumentConnection itself, unlike the feature
            // connections, which are built by factories with explicit paths.
            serviceCollection.AddSingleton<IConnection<Jalrebex.Application.Document.ApplicationDocumentDto>, ApplicationDocumentConnection>();
        }

        /// <summary>
        /// Builds the database file path under the current user's Documents folder; for "x.db" it
        /// returns that folder joined with "x.db". Because Path.Combine drops earlier parts when a
        /// later part is rooted, an absolute dbName is returned unchanged.
        /// </summary>
        private static string CreateConnectionString(string dbName)
        {
            // Whitespace is rejected as well as null and empty, because a blank name would
            // otherwise yield the Documents folder itself as the path.
            if (string.IsNullOrWhiteSpace(dbName))
            {
                throw new ArgumentException("Cannot be Null Empty or Whitespace", nameof(dbName));
            }
            return Path.Combine(
                            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), dbName);
        }

        /// <summary>
        /// Sets the pattern that the other feature methods repeat: connection, query service,
        /// command service, controller, then the IDataSync alias.
        /// </summary>
        private static void AddBestPractice(IServiceCollection serviceCollection)
        {
            serviceCollection.AddSingleton<IBestPracticeConnection>(s => new BestPracticeConnection(AppConfig.BestPracticeDb, CreateConnectionString(AppConfig.BestPracticeDb)));
            serviceCollection.AddScoped<IBestPracticeQueryService, BestPracticeQueryService>();
            serviceCollection.AddScoped<IBestPracticeCommandService, BestPracticeCommandService>();
            serviceCollection.AddSingleton<IBestPracticeController, BestPracticeController>();
            // The alias forwards to the controller singleton rather than creating a new instance,
            // so sync code and direct controller users share one object and its state.
            serviceCollection.AddSingleton<IDataSync>(s => s.GetService<IBestPracticeController>());
        }

        /// <summary>
        /// Unlike most features, the AppConfig name used here has no Db suffix, but it is still
        /// turned into a file path under Documents.
        /// </summary>
        private static void AddCloseCall(IServiceCollection serviceCollection)
        {
            serviceCollection.AddSingleton<ICloseCallConnection>(s => new CloseCallConnection(AppConfig.CloseCall, CreateConnectionString(AppConfig.CloseCall)));
            serviceCollection.AddScoped<ICloseCallQueryService, CloseCallQueryService>();
            serviceCollection.AddScoped<ICloseCallCommandService, CloseCallCommandService>();
            serviceCollection.AddSingleton<ICloseCallController, CloseCallController>();
            serviceCollection.AddSingleton<IDataSync>(s => s.GetService<ICloseCallController>());
        }

        /// <summary>
        /// Same four registrations and IDataSync alias as best practice, for dust assessment.
        /// </summary>
        private static void AddDustAssessment(IServiceCollection serviceCollection)
        {
            serviceCollection.AddSingleton<IDustAssessmentConnection>(s => new DustAssessmentConnection(AppConfig.DustAssessmentDb, CreateConnectionString(AppConfig.DustAssessmentDb)));
            serviceCollection.AddScoped<IDustAssessmentQueryService, DustAssessmentQueryService>();
            serviceCollection.AddScoped<IDustAssessmentCommandService, DustAssessmentCommandService>();
            serviceCollection.AddSingleton<IDustAssessmentController, DustAssessmentController>();
            serviceCollection.AddSingleton<IDataSync>(s => s.GetService<IDustAssessmentController>());
        }

        /// <summary>
        /// Registers command before query service; the order does not matter because the two use
        /// different service types.
        /// </summary>
        private static void AddSafetyConversation(IServiceCollection serviceCollection)
        {
            serviceCollection.AddSingleton<ISafetyConversationConnection>(s => new SafetyConversationConnection(AppConfig.SafetyConversationDb, CreateConnectionString(AppConfig.SafetyConversationDb)));
            serviceCollection.AddScoped<ISafetyConversationCommandService, SafetyConversationCommandService>();
            serviceCollection.AddScoped<ISafetyConversationQueryService, SafetyConversationQueryService>();
            serviceCollection.AddSingleton<ISafetyConversationController, SafetyConversationController>();
            serviceCollection.AddSingleton<IDataSync>(s => s.GetService<ISafetyConversationController>());
        }

        /// <summary>
        /// The query service is registered after the IDataSync alias, which is harmless because
        /// resolution happens only after all registration is done.
        /// </summary>
        private static void AddInnovation(IServiceCollection serviceCollection)
        {
            serviceCollection.AddSingleton<IInnovationConnection>(s => new InnovationConnection(AppConfig.InnovationDb, CreateConnectionString(AppConfig.InnovationDb)));
            serviceCollection.AddScoped<IInnovationCommandService, InnovationCommandService>();
            serviceCollection.AddSingleton<IInnovationController, InnovationController>();
            serviceCollection.AddSingleton<IDataSync>(s => s.GetService<IInnovationController>());
            serviceCollection.AddScoped<IInnovationQueryService, InnovationQueryService>();
        }
        /// <summary>
        /// Same pattern for safety inspection; its controller joins the IDataSync set only when
        /// this feature is enabled.
        /// </summary>
        private static void AddSafetyInspection(IServiceCollection serviceCollection)
        {
            serviceCollection.AddSingleton<ISafetyInspectionConnection>(s => new SafetyInspectionConnection(AppConfig.SafetyInspectionDb, CreateConnectionString(AppConfig.SafetyInspectionDb)));
            serviceCollection.AddScoped<ISafetyInspectionCommandService, SafetyInspectionCommandService>();
            serviceCollection.AddScoped<ISafetyInspectionQueryService, SafetyInspectionQueryService>();
            serviceCollection.AddSingleton<ISafetyInspectionController, SafetyInspectionController>();
            serviceCollection.AddSingleton<IDataSync>(s => s.GetService<ISafetyInspectionController>());
        }

        /// <summary>
        /// Same pattern for safety brief, with its own database file under Documents.
        /// </summary>
        private static void AddSafetyBrief(IServiceCollection serviceCollection)
        {
            serviceCollection.AddSingleton<ISafetyBriefConnection>(s => new SafetyBriefConnection(AppConfig.SafetyBriefDb, CreateConnectionString(AppConfig.SafetyBriefDb)));
            serviceCollection.AddScoped<ISafetyBriefQueryService, SafetyBriefQueryService>();
            serviceCollection.AddScoped<ISafetyBriefCommandService, SafetyBriefCommandService>();
            serviceCollection.AddSingleton<ISafetyBriefController, SafetyBriefController>();
            serviceCollection.AddSingleton<IDataSync>(s => s.GetService<ISafetyBriefController>());
        }

        /// <summary>
        /// Starter brief uses a separate connection and database file from safety brief, even
        /// though both hold briefs.
        /// </summary>
        private static void AddStarterBrief(IServiceCollection serviceCollection)
        {
            serviceCollection.AddSingleton<IStarterBriefConnection>(s => new StarterBriefConnection(AppConfig.StarterBriefDb, CreateConnectionString(AppConfig.StarterBriefDb)));
            serviceCollection.AddScoped<IStarterBriefCommandService, StarterBriefCommandService>();
            serviceCollection.AddScoped<IStarterBriefQueryService, StarterBriefQueryService>();
            serviceCollection.AddSingleton<IStarterBriefController, StarterBriefController>();
            serviceCollection.AddSingleton<IDataSync>(s => s.GetService<IStarterBriefController>());
        }
        /// <summary>
        /// Same pattern for safety exchange.
        /// </summary>
        private static void AddSafetyExchange(IServiceCollection serviceCollection)
        {
            serviceCollection.AddSingleton<ISafetyExchangeConnection>(s => new SafetyExchangeConnection(AppConfig.SafetyExchangeDb, CreateConnectionString(AppConfig.SafetyExchangeDb)));
            serviceCollection.AddScoped<ISafetyExchangeCommandService, SafetyExchangeCommandService>();
            serviceCollection.AddScoped<ISafetyExchangeQueryService, SafetyExchangeQueryService>();
            serviceCollection.AddSingleton<ISafetyExchangeController, SafetyExchangeController>();
            serviceCollection.AddSingleton<IDataSync>(s => s.GetService<ISafetyExchangeController>());
        }

        /// <summary>
        /// Same pattern for vehicle inspection; as with every feature, its connection path is
        /// resolved only when the connection is first requested.
        /// </summary>
        private static void AddVehicleInspection(IServiceCollection serviceCollection)
        {
                serviceCollection.AddSingleton<IVehicleInspectionConnection>(s => new VehicleInspectionConnection(AppConfig.VehicleInspectionDb, CreateConnectionString(AppConfig.VehicleInspectionDb)));
                serviceCollection.AddScoped<IVehicleInspectionQueryService, VehicleInspectionQueryService>();
                serviceCollection.AddScoped<IVehicleInspectionCommandService, VehicleInspectionCommandService>();
                serviceCollection.AddSingleton<IVehicleInspectionController, VehicleInspectionController>();
                serviceCollection.AddSingleton<IDataSync>(s => s.GetService<IVehicleInspectionController>());


        }        
    }
}
