namespace Jalrebex.Selmenex.Core.Constants
{
    /// <summary>
    /// Storage keys and the sign-in registration. The Msal values are placeholders.
    /// </summary>
    public static class Keys
    {
        public const string ValidProfile = "ValidProfile";

        public static class SecureStorage
        {
            // The upload code reads this key as the literal "AccessToken".
            public const string AccessToken = "AccessToken";
        }

        public static class Msal
        {
            public const string AppId = "com.jalrebex.selmenex";
            public const string ClientId = "<msal-client-id>";
            public const string TenantId = "<msal-tenant-id>";
            public static readonly string[] Scopes = { "User.Read" };

            public static class RedirectUri
            {
                public const string Android = "msauth://com.jalrebex.selmenex/callback";
                public const string Ios = "msauth.com.jalrebex.selmenex://auth";
            }
        }
    }
}
