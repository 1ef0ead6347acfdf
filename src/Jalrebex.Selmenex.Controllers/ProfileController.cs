/*
 * Reads and saves the single user profile through the profile query and command services, and
 * resets the profile table on ClearDown.
 */
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core.CommandServices;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Core.QueryServices;
using Jalrebex.Selmenex.Domain.Sqlite;

namespace Jalrebex.Selmenex.Controllers
{
    public class ProfileController : IProfileController
    {
        private readonly IProfileCommandService _profileCommandService;
        private readonly IProfileQueryService _profileQueryService;

        public ProfileController(IProfileCommandService profileCommandService, IProfileQueryService profileQueryService)
        {
            _profileCommandService = profileCommandService;
            _profileQueryService = profileQueryService;
        }

        public async Task ClearDown()
        {
            await _profileCommandService.DropProfileTable();
            await _profileCommandService.CreateProfileTable();
        }

        /// <summary>
        /// A missing profile comes back as a new Profile, never null.
        /// </summary>
        public async Task<Profile> Get()
        {
            var response = await _profileQueryService.GetProfile();
            return response ?? new Profile();
        }
        /// <summary>
        /// A non-null profile is written with UpdateProfile. Passing null drops and recreates the
        /// profile table, erasing the stored profile.
        /// </summary>
        public async Task Save(Profile item)
        {
            if (item != null)
            {
                await _profileCommandService.UpdateProfile(item);
            }
            else
            {
                await ClearDown();
            }
        }
    }
}
