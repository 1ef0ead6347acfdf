// Stand-in for Microsoft.Identity.Client (MSAL; the sign-in service cannot be reached here): interactive
// sign-in signs in the login hint as the account with a new random token, silent sign-in returns the
// signed-in account's token, and RemoveAsync signs out. The account is kept per client, in memory.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Identity.Client
{
    /// <summary>
    /// Scopes and all builder options are accepted and ignored, and each token is a random hex
    /// string with no expiry, unlike MSAL's.
    /// </summary>
    public enum AadAuthorityAudience
    {
        AzureAdMyOrg
    }

    public interface IAccount
    {
        string Username { get; }
    }

    public interface IPublicClientApplication
    {
        Task<IEnumerable<IAccount>> GetAccountsAsync();
        Task RemoveAsync(IAccount account);
        AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount account);
        AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes);
    }

    public class AuthenticationResult
    {
        internal AuthenticationResult(string accessToken, IAccount account)
        {
            AccessToken = accessToken;
            Account = account;
        }

        public string AccessToken { get; }
        public IAccount Account { get; }
    }

    public class MsalUiRequiredException : Exception
    {
        public MsalUiRequiredException(string errorCode, string errorMessage) : base(errorMessage)
        {
            ErrorCode = errorCode;
        }

        public string ErrorCode { get; }
    }

    public class PublicClientApplicationBuilder
    {
        public static PublicClientApplicationBuilder Create(string clientId)
        {
            return new PublicClientApplicationBuilder();
        }

        public PublicClientApplicationBuilder WithIosKeychainSecurityGroup(string keychainSecurityGroup)
        {
            return this;
        }

        public PublicClientApplicationBuilder WithRedirectUri(string redirectUri)
        {
            return this;
        }

        public PublicClientApplicationBuilder WithAuthority(AadAuthorityAudience authorityAudience, bool validateAuthority)
        {
            return this;
        }

        public PublicClientApplicationBuilder WithTenantId(string tenantId)
        {
            return this;
        }

        /// <summary>
        /// Each Build gives a client with its own in-memory sign-in, lost with the process; MSAL
        /// keeps its token cache on the device.
        /// </summary>
        public IPublicClientApplication Build()
        {
            return new PublicClientApplication();
        }
    }

    class Account : IAccount
    {
        public string Username { get; set; }
    }

    class PublicClientApplication : IPublicClientApplication
    {
        internal AuthenticationResult SignedIn;

        public Task<IEnumerable<IAccount>> GetAccountsAsync()
        {
            IEnumerable<IAccount> accounts = SignedIn == null ? new IAccount[0] : new[] { SignedIn.Account };
            return Task.FromResult(accounts);
        }

        public Task RemoveAsync(IAccount account)
        {
            if (SignedIn != null && SignedIn.Account.Username == account?.Username)
            {
                SignedIn = null;
            }
            return Task.CompletedTask;
        }

        public AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount account)
        {
            return new AcquireTokenSilentParameterBuilder(this, account);
        }

        public AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes)
        {
            return new AcquireTokenInteractiveParameterBuilder(this);
        }
    }

    public class AcquireTokenSilentParameterBuilder
    {
        readonly PublicClientApplication client;
        readonly IAccount account;

        internal AcquireTokenSilentParameterBuilder(PublicClientApplication client, IAccount account)
        {
            this.client = client;
            this.account = account;
        }

        public Task<AuthenticationResult> ExecuteAsync()
        {
            if (account == null || client.SignedIn == null || client.SignedIn.Account.Username != account.Username)
            {
                return Task.FromException<AuthenticationResult>(new MsalUiRequiredException("user_null", "No account is signed in."));
            }
            return Task.FromResult(client.SignedIn);
        }
    }

    public class AcquireTokenInteractiveParameterBuilder
    {
        readonly PublicClientApplication client;
        string loginHint;

        internal AcquireTokenInteractiveParameterBuilder(PublicClientApplication client)
        {
            this.client = client;
        }

        public AcquireTokenInteractiveParameterBuilder WithParentActivityOrWindow(object parent)
        {
            return this;
        }

        public AcquireTokenInteractiveParameterBuilder WithLoginHint(string loginHint)
        {
            this.loginHint = loginHint;
            return this;
        }

        public AcquireTokenInteractiveParameterBuilder WithUseEmbeddedWebView(bool useEmbeddedWebView)
        {
            return this;
        }

        public Task<AuthenticationResult> ExecuteAsync()
        {
            // No sign-in screen is shown: the login hint, even null, becomes the username,
            // replacing any account this client had.
            client.SignedIn = new AuthenticationResult(Guid.NewGuid().ToString("N"), new Account { Username = loginHint });
            return Task.FromResult(client.SignedIn);
        }
    }

    public static class AuthenticationContinuationHelper
    {
        /// <summary>
        /// Does nothing; MSAL uses it to pass the browser's result back to a waiting interactive
        /// sign-in.
        /// </summary>
        public static void SetAuthenticationContinuationEventArgs(int requestCode, Android.App.Result resultcode, Android.Content.Intent data)
        {
        }
    }
}
