using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.Authentication.Controllers
{
    /// <summary>
    /// Accepts a signed-in account only when its user name (the part before "@") is the profile's.
    /// </summary>
    public class AccountValidationController : IAccountValidationController
    {
        private readonly IProfileManager _profileManager;

        public AccountValidationController(IProfileManager profileManager)
        {
            _profileManager = profileManager;
        }

        public async Task<bool> ValidateUserAccount(string username)
        {
            // GetProfile binds the manager to the current profile, which IsAccountMatch reads.
            await _profileManager.GetProfile();
            return _profileManager.IsAccountMatch(username.Split('@')[0]);
        }
    }
}
