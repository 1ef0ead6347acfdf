/*
 * Profile operations: clearing stored data, reading the profile, checking for unsynced work and
 * comparing a new user name.
 */
using System.Threading.Tasks;
using Jalrebex.Selmenex.Domain.Structures;

namespace Jalrebex.Selmenex.Core.Authentication.Controllers
{
    public interface IProfileManager
    {
        Task ClearAllSelmenexDown();
        Task ClearAllProfileDown();
        Task<Profile> GetProfile();
        Task<bool> HasSyncOutstanding();
        bool IsAccountMatch(string newUsername);
    }
}
