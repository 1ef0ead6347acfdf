/*
 * Sign-in, sign-out and an interactive token request, each reporting success as a bool.
 * SignInAsync's loginHint defaults to empty.
 */
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Services
{
    public interface IAuthService
    {
        Task<bool> SignInAsync(string loginHint = "");
        Task<bool> SignOutAsync();
        Task<bool> AcquireTokenInteractive(string loginHint);
    }
}
