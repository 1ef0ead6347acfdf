/*
 * Builds the app's configuration and dependency-injection container and keeps them in static
 * properties that the rest of the app reads directly. Configure builds the configuration first and
 * then the services; Clean drops the current provider and rebuilds only the services, reusing the
 * existing Configuration. Every rebuild goes through Configure(IServiceCollection), which
 * registers logging, controllers, query services and the named features, builds the provider, and
 * then resolves and starts the application controller. The static constructor installs
 * Newtonsoft.Json default settings before any of this runs.
 */
using System;
using Jalrebex.Selmenex.Controllers;
using Jalrebex.Selmenex.Core.Authentication.Controllers;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Extensions;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Jalrebex.Selmenex
{
    public static class StartUp
    {
        public static IConfigurationRoot Configuration { get; set; }
        public static IServiceProvider ServiceProvider { get; set; }
        public static JsonSerializerSettings JsonSerializerSettings { get; set; }

        static StartUp()
        {
            // DefaultSettings is a factory that is invoked whenever default settings are needed,
            // so a fresh settings object is created and stored in JsonSerializerSettings on each
            // call; that property stays null until the first call. DateParseHandling.None leaves
            // date-like strings as strings instead of converting them to DateTime.
            JsonConvert.DefaultSettings = () =>
            {
                JsonSerializerSettings = new JsonSerializerSettings
                {
                    DateParseHandling = DateParseHandling.None
                };
                return JsonSerializerSettings;
            };
        }

        public static void Configure()
        {
            try
            {
                IConfigurationBuilder builder = new ConfigurationBuilder();
                // Configure(IConfigurationBuilder) returns the builder unchanged, so no
                // configuration sources are added here.
                builder = Configure(builder);
                Configuration = builder.Build();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // Rethrowing stops Configure before any services are built, so a configuration
                // failure leaves ServiceProvider as it was.
                throw;
            }
            IServiceCollection services = new ServiceCollection();
            Configure(services);
        }

        public static void Clean()
        {
            ServiceProvider = null;
            IServiceCollection services = new ServiceCollection();
            Configure(services);
        }
        
        public static void Configure(IServiceCollection services)
        {
            if (services == null)
            {
                throw new ArgumentNullException(nameof(services));
            }
            ConfigureServices(services);
            BuildServices(services);
        }

        public static IConfigurationBuilder Configure(IConfigurationBuilder configurationBuilder)
        {
            return configurationBuilder;
        }

        private static void ConfigureServices(IServiceCollection services)
        {
            if (services == null)
            {
                throw new ArgumentNullException(nameof(services));
            }

            services.AddLogging(loggingBuilder => {loggingBuilder.AddAppCenter("android={android-app-secret};ios={ios-app-secret};", LogLevel.Information);});
            services.AddScoped<IProfileManager, ProfileManager>();
            services.AddSingleton<ILogger>(s => s.GetService<ILoggerFactory>().CreateLogger<AppCenterLogger>());
            // These factories read the static properties when first resolved, not at registration,
            // so they return the values current at that moment; ServiceProvider is already
            // assigned by then because BuildServices sets it before resolving anything.
            services.AddSingleton(s => Configuration);
            services.AddSingleton(s => ServiceProvider);
            services.AddSingleton<ISelmenexApplicationController>(s => new SelmenexApplicationController(ServiceProvider, s.GetService<Core.IDataContainer>(), s.GetService<ILogger>()));

            ServiceCollectionExtension.AddApplicationDocumentControllers(services);
            ServiceCollectionExtension.AddQueryServices(services);
            ServiceCollectionExtension.AddApplicationControllers(services);
            ServiceCollectionExtension.AddFeature(services, "bestpractice");
            ServiceCollectionExtension.AddFeature(services, "closecall");
            ServiceCollectionExtension.AddFeature(services, "dustassessment");
            ServiceCollectionExtension.AddFeature(services, "safetyconversation");
            ServiceCollectionExtension.AddFeature(services, "innovation");
            ServiceCollectionExtension.AddFeature(services, "safetyinspection");
            ServiceCollectionExtension.AddFeature(services, "safetybrief");
            ServiceCollectionExtension.AddFeature(services, "starterbrief");
            ServiceCollectionExtension.AddFeature(services, "safetyexchange");
            ServiceCollectionExtension.AddFeature(services, "vehicleinspection");
        }

        private static void BuildServices(IServiceCollection services)
        {
            // Assigned before the controller is resolved, because the controller factory above
            // passes the static ServiceProvider to its constructor.
            ServiceProvider = services.BuildServiceProvider();

            var controller = ServiceProvider.GetRequiredService<ISelmenexApplicationController>();

            // Start runs on every rebuild, so both Configure and Clean start a new controller
            // instance taken from the new provider.
            controller.Start();
        }
    }
}
