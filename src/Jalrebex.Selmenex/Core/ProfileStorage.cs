using System.Threading.Tasks;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Extensions;
using Microsoft.Extensions.DependencyInjection;

namespace Jalrebex.Selmenex.Core
{
    /// <summary>
    /// Keeps the device's one profile in the profile store. Load never gives null: an empty store
    /// gives a blank profile.
    /// </summary>
    public abstract class ProfileStorage
    {
        private static IProfileController ProfileController => StartUp.ServiceProvider.GetService<IProfileController>();

        /// <summary>
        /// Marks the profile valid when it is complete and returns it as stored, so it has no
        /// password and its UPN is rebuilt.
        /// </summary>
        protected async Task<Domain.Structures.Profile> Save(Domain.Structures.Profile profile)
        {
            profile.Valid = profile.IsValid();
            var stored = profile.FromStructure();
            await ProfileController.Save(stored);
            return stored.ToStructure();
        }

        protected async Task<Domain.Structures.Profile> Load()
        {
            return (await ProfileController.Get() ?? new Domain.Sqlite.Profile()).ToStructure();
        }
    }
}
