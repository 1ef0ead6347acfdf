/*
 * Signs users in with MSAL against a single Azure AD tenant, saves the access token in secure
 * storage and checks the account with the account validation controller. SignInAsync first asks
 * for a silent token for the first cached account. When MSAL requires user interaction, it falls
 * back to the interactive embedded web view. A failed account check signs out, which removes every
 * cached account and the stored token. Errors are tracked in analytics and reported as false
 * rather than thrown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core.Authentication.Controllers;
using Jalrebex.Selmenex.Core.Constants;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Identity.Client;
using Xamarin.Essentials;

namespace Jalrebex.Selmenex.Services
{
    public class AuthService : IAuthService
    {
        private readonly IAccountValidationController _accountValidationController;

        private readonly IPublicClientApplication _pca;
        private readonly string AppId = Keys.Msal.AppId;
        private readonly string ClientID = Keys.Msal.ClientId;
        private readonly string[] Scopes = Keys.Msal.Scopes;
        private readonly string TenantId = Keys.Msal.TenantId;


        public AuthService()
        {
            _accountValidationController = StartUp.ServiceProvider.GetService<IAccountValidationController>();
            
            // The client is built once, with a platform-dependent redirect URI and the iOS
            // keychain group that MSAL uses for its token cache.
            _pca = PublicClientApplicationBuilder.Create(ClientID)
                   .WithIosKeychainSecurityGroup(AppId)
                   .WithRedirectUri(RedirectUri)
                   .WithAuthority(AadAuthorityAudience.AzureAdMyOrg, true)
                   .WithTenantId(TenantId)
                   .Build();
        }

        public async Task<bool> AcquireTokenInteractive(string loginHint)
        {
            try
            {
                // The login hint fills in the account name on the sign-in page.
                var authResult = await _pca.AcquireTokenInteractive(Scopes)
                                            .WithParentActivityOrWindow(App.ParentWindow)
                                            .WithLoginHint(loginHint)
                                            .WithUseEmbeddedWebView(true)
                                            .ExecuteAsync();

                // The token is stored before validation, so SignOutAsync removes it again when the
                // account is rejected.
                await SecureStorage.SetAsync(Keys.SecureStorage.AccessToken, authResult?.AccessToken);

                var accountValid = await _accountValidationController.ValidateUserAccount(authResult.Account.Username);

                if (!accountValid)
                {
                    await SignOutAsync();
                    return false;
                }

                return true;

            }
            catch(Exception e)
            {
                AppCentreAnalytics.Error.Track(e);
                return false;
            }
        }

        public async Task<bool> SignInAsync(string loginHint = "")
        {
            try
            {
                var accounts = await _pca.GetAccountsAsync();
                // With no cached account, firstAccount is null, so the silent call throws
                // MsalUiRequiredException and the interactive path runs.
                var firstAccount = accounts.FirstOrDefault();

                var authResult = await _pca
                .AcquireTokenSilent(Scopes, firstAccount)
                .ExecuteAsync();

                await SecureStorage.SetAsync(Keys.SecureStorage.AccessToken, authResult?.AccessToken);

                var accountvalid = await _accountValidationController.ValidateUserAccount(authResult.Account.Username);

                if (!accountvalid)
                {
                    await SignOutAsync();
                    return false;
                }

                return true;
            }
            catch (MsalUiRequiredException)
            {
                // The caller's login hint is passed on to the interactive prompt.
                return await AcquireTokenInteractive(loginHint);
            }
            catch (Exception e)
            {
                AppCentreAnalytics.Error.Track(e);
                return false;
            }
        }

        public async Task<bool> SignOutAsync()
        {
            try
            {
                var accounts = await _pca.GetAccountsAsync();

                // Removing one account at a time and then re-reading the list clears every cached
                // account.
                while (accounts.Any())
                {
                    await _pca.RemoveAsync(accounts.FirstOrDefault());
                    accounts = await _pca.GetAccountsAsync();
                }

                SecureStorage.Remove(Keys.SecureStorage.AccessToken);

                return true;
            }
            catch(Exception e)
            {
                AppCentreAnalytics.Error.Track(e);
                return false;
            }
        }

        /// <summary>
        /// On any platform other than Android or iOS, the redirect URI is empty.
        /// </summary>
        string RedirectUri
        {
            get
            {
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    return Keys.Msal.RedirectUri.Android;
                }

                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    return Keys.Msal.RedirectUri.Ios;
                }

                return string.Empty;
            }
        }
    }
}
