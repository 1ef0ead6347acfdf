/*
 * Builds a fixed developer sign-in identity and a developer application configuration.
 * CreateApplicationConfiguration creates a new settings collection and adds the single setting
 * that CreateApplicationSetting produces. That setting reads its host, protocol and service
 * addresses from AppConfig and App.Profile each time it is called, so it reflects their values at
 * that moment.
 */
using System.Collections.Generic;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Portable.Shared;
using Jalrebex.Portable.Shared.Structures;
using Jalrebex.Portable.Shared.UserCredentials;

namespace Jalrebex.Selmenex.Config
{
    internal static class Developer
    {
        /// <summary>
        /// Each call returns a new credentials object with the same domain, user name and password,
        /// so a caller can change one without affecting another.
        /// </summary>
        public static IUserCredentials Create()
        {
            return new UserCredentials
            {
                Domain = "rail",
                Password = "<password>",
                UserName = "dev.user"
            };
        }
    
        public static IApplicationConfiguration CreateApplicationConfiguration()
        {
            var applicationConfiguration = new ApplicationConfiguration
            {
                Token = "",
                Settings = new ApplicationConfigurationSettings()
            };

            // The as cast gives the concrete type that the settings collection takes. It never
            // yields null here, because CreateApplicationSetting always builds an
            // ApplicationConfigurationSetting.
            applicationConfiguration.Settings.Add(CreateApplicationSetting() as ApplicationConfigurationSetting);
            return applicationConfiguration;
        }

        public static IApplicationConfigurationSetting CreateApplicationSetting()
        {
            // WebApplication and ServerType both follow App.Profile.Service, but the two service
            // entries below use AppConfig environments, so changing the profile leaves those
            // endpoints unchanged.
            var service = new ApplicationConfigurationSetting
            {
                BaseUrl = "/application/api/service/",
                Host = AppConfig.Server,
                Protocol = AppConfig.Protocol,
                Role = "developer",
                ServerType = App.Profile.Service,
                WebApplication = ServiceUrlHelper.GetServiceUrl(AppConfig.ServiceBaseSelmenex, App.Profile.Service),

                AppAuthenticationType = AuthenticationType.Selmenex,
                WebServiceApplicationServices = new List<PropertyValue>
                {
                    new PropertyValue
                    {
                        // The signed-in and anonymous report endpoints share ServiceBaseSelmenex and
                        // differ only in the environment passed, Environment versus
                        // EnvironmentAnon.
                        Key = DbConstants.Service.CloseCall,
                        Value = ServiceUrlHelper.GetServiceUrl(AppConfig.ServiceBaseSelmenex, AppConfig.Environment)
                    },
                    new PropertyValue
                    {
                        Key = DbConstants.Service.CloseCallAnon,
                        Value = ServiceUrlHelper.GetServiceUrl(AppConfig.ServiceBaseSelmenex, AppConfig.EnvironmentAnon)
                    }
                }
            };

            return service;
        }
    }
}
