using Jalrebex.Selmenex.Domain.Structures;
using Jalrebex.Selmenex.Extensions;
using System;
using System.Text;

namespace Jalrebex.Selmenex
{
    public static class Credentials
    {
        public static string GetCredentials(
           string domain,
           string username,
           string password)
        {

            domain.IsNullEmptyOrWhitespace(nameof(domain));
            username.IsNullEmptyOrWhitespace(nameof(username));
            password.IsNullEmptyOrWhitespace(nameof(password));

            // For example, domain "corp", user "svc" and password "pw" produce the Base64 of the
            // UTF-8 bytes of "corp\svc:pw".
            return Convert.ToBase64String(
                Encoding.UTF8.GetBytes($"{domain}\\{username}:{password}"));
        }

        public static string GetBasicAuthentication(Profile profile)
        {
            if (profile == null)
            {
                throw new ArgumentNullException(nameof(profile));
            }

            return $"Basic {profile.GetCredentials()}";
        }

        public static string GetDataLogon(IProfile profile)
        {
            // AsUser is used whenever it has non-whitespace content; otherwise UserName is used.
            string userId = string.IsNullOrWhiteSpace(profile.AsUser)
            ? profile.UserName
            : profile.AsUser;

            return $"'{userId}'";
        }
    }
}
