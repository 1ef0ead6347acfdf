/*
 * Checks for profile input; both return false for null, empty or whitespace-only text.
 */
using System.Text.RegularExpressions;

namespace Jalrebex.Selmenex.Validation
{
    public static class ProfileValidator
    {
        public static bool IsUserNameValid(string userName)
        {
            return !string.IsNullOrWhiteSpace(userName);
        }

        public static bool IsValidEmail(string value)
        {
            return !string.IsNullOrWhiteSpace(value) && Regex.IsMatch(value.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }
    }
}
