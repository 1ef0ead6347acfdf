/*
 * Keeps the current user profile in one shared manager built on ProfileStorage. Saving and loading
 * await the base Save and Load calls, store the result and then notify the attached handlers.
 * Remove swaps in a blank anonymous profile and copies it to App.Profile. Credential building and
 * WhoAmI read from that stored profile.
 */
using System;
using System.Threading.Tasks;
using Jalrebex.Selmenex.Core;
using Jalrebex.Portable.Shared.UserCredentials;

namespace Jalrebex.Selmenex.Manager
{
    public class ProfileManager : ProfileStorage
    {
        private static ProfileManager _instance;
        private Domain.Structures.Profile _profile;

        public EventHandler<ProfileManagerEventArgs> LoadCompleted;

        public EventHandler<ProfileManagerEventArgs> SaveCompleted;

        /// <summary>
        /// Takes no arguments, so every call returns the same object after the first one.
        /// </summary>
        public static ProfileManager Create()
        {
            if (_instance == null) _instance = new ProfileManager();

            return _instance;
        }

        public Domain.Structures.Profile Profile
        {
            get => _profile;
            private set => _profile = value;
        }

        /// <summary>
        /// Besides the service, every field set here is an empty string, and App.Profile is pointed
        /// at the same object so app-wide reads see the blank profile.
        /// </summary>
        public void Remove()
        {
            Profile = new Domain.Structures.Profile
                {Service = Core.Constants.AppConfig.EnvironmentAnon, EmailAddress = string.Empty,FirstName = string.Empty, LastName = string.Empty};
            App.Profile = Profile;
        }

        public async Task SaveAsync(Domain.Structures.Profile profile)
        {
            _profile = await Save(profile);
            // Each handler is attached for the save that follows it, so it is run once and dropped.
            var saveCompleted = SaveCompleted;
            SaveCompleted = null;
            saveCompleted?.Invoke(this, new ProfileManagerEventArgs(_profile));
        }

        public async Task LoadAsync()
        {
            // Unlike SaveCompleted, LoadCompleted is not cleared, so an attached handler runs on
            // every load.
            _profile = await Load();
            LoadCompleted?.Invoke(this, new ProfileManagerEventArgs(_profile));
        }

        /// <summary>
        /// Reads Profile directly, so it throws until Save, Load or Remove has set it; the locale
        /// comes from the app's data container, not from the profile.
        /// </summary>
        public IUserCredentials GetUserCredentials()
        {
            return new UserCredentials
            {
                Domain = Profile.Domain,
                Password = Profile.Password,
                UserName = Profile.UserName,
                Locale = App.DataContainer.AppCulture
            };
        }

        /// <summary>
        /// AsUser wins when it has text: AsUser "" with UserName "jdoe" gives "jdoe", while AsUser
        /// "ops" gives "ops".
        /// </summary>
        public string WhoAmI()
        {
            return !string.IsNullOrEmpty(Profile.AsUser) ? Profile.AsUser : Profile.UserName;
        }
    }

    public class ProfileManagerEventArgs : EventArgs
    {
        public ProfileManagerEventArgs(Domain.Structures.Profile profile)
        {
            Profile = profile;
        }

        /// <summary>
        /// Carries the profile that was stored after the load or save.
        /// </summary>
        public Domain.Structures.Profile Profile { get; }
    }
}
