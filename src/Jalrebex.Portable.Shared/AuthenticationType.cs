/*
 * Enumerates authentication modes; IApplicationConfigurationSetting.AppAuthenticationType holds
 * one of them.
 */
namespace Jalrebex.Portable.Shared
{
    public enum AuthenticationType
    {
        /// <summary>
        /// First member, so it is the default value zero.
        /// </summary>
        None,
        Basic,
        NTLM,
        Selmenex,
        ActiveDirectory,
        AdfsSelfRegistered,
        Anonymous,
        Legacy,
        SSO,
        SELMENEXAuthorizationController,
        MicrosoftEntraB2C
    }
}
