/*
 * Holds the signed-in user's profile and coordinates the controllers that store it and the
 * per-feature data. The constructor resolves thirteen controllers from the service provider; the
 * clear methods call them one by one, while the profile methods read and write App.Profile, the
 * config store and App.ProfileManager. _profile is the cached profile shared by the methods:
 * GetProfile and LoadProfile set it, ClearAllProfileDown nulls it, and IsAccountMatch reads it.
 * Saving goes through App.ProfileManager, whose completion event updates the app-wide profile and
 * raises SaveComplete.
 */
using System;
using System.Threading.Tasks;
using Jalrebex.Selmenex.ConnectionServices;
using Jalrebex.Selmenex.Core.Authentication.Controllers;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Dto;
using Jalrebex.Selmenex.Helpers;
using Jalrebex.Selmenex.Manager;
using Jalrebex.Selmenex.QueryServices;
using Jalrebex.Portable.Shared.interfaces;
using Security = Jalrebex.Selmenex.Core.Constants.Security;
using Jalrebex.Selmenex.URIWrappers;
using Microsoft.Extensions.DependencyInjection;
using Jalrebex.Selmenex.Domain.Structures;
using Jalrebex.Selmenex.Extensions;
using Jalrebex.Selmenex.DependancyInterfaces;
using Jalrebex.Selmenex.Services;

namespace Jalrebex.Selmenex.Controllers
{
    public class ProfileManager : IProfileManager
    {
        private readonly IConfigController _configController;
        private readonly ICloseCallController _ccController;
        private readonly ISafetyConversationController _scController;
        private readonly IDustAssessmentController _daController;
        private readonly ISafetyInspectionController _siController;
        private readonly IBestPracticeController _bpController;
        private readonly IVehicleInspectionController _viController;
        private readonly IInnovationController _innoController;
        private readonly IProfileController _profileController;
        private readonly IMeController _meController;
        private readonly ISafetyExchangeController _seController;
        private readonly IStarterBriefController _starterController;
        private readonly ISafetyBriefController _safetyBriefController;

        private Profile _profile;

        /// <summary>
        /// Raised from the completion handler attached in Save, after App.Profile and the data
        /// container hold the saved profile.
        /// </summary>
        public EventHandler SaveComplete;

        /// <summary>
        /// GetService returns null for any interface with no registration, so a missing
        /// registration surfaces only when that controller is first used.
        /// </summary>
        public ProfileManager()
        {
            _configController = StartUp.ServiceProvider.GetService<IConfigController>();
            _ccController = StartUp.ServiceProvider.GetService<ICloseCallController>();
            _scController = StartUp.ServiceProvider.GetService<ISafetyConversationController>();
            _daController = StartUp.ServiceProvider.GetService<IDustAssessmentController>();
            _siController = StartUp.ServiceProvider.GetService<ISafetyInspectionController>();
            _bpController = StartUp.ServiceProvider.GetService<IBestPracticeController>();
            _viController = StartUp.ServiceProvider.GetService<IVehicleInspectionController>();
            _innoController = StartUp.ServiceProvider.GetService<IInnovationController>();
            _profileController = StartUp.ServiceProvider.GetService<IProfileController>();
            _meController = StartUp.ServiceProvider.GetService<IMeController>();
            _seController = StartUp.ServiceProvider.GetService<ISafetyExchangeController>();
            _starterController = StartUp.ServiceProvider.GetService<IStarterBriefController>();
            _safetyBriefController = StartUp.ServiceProvider.GetService<ISafetyBriefController>();
        }

        /// <summary>
        /// Clears the ten feature stores in sequence and leaves config and profile data alone. Each
        /// await finishes before the next starts, so an exception from one store leaves the later
        /// stores uncleared.
        /// </summary>
        public async Task ClearAllSelmenexDown()
        {
            await _ccController.ClearDown();
            await _scController.ClearDown();
            await _daController.ClearDown();
            await _siController.ClearDown();
            await _bpController.ClearDown();
            await _viController.ClearDown();
            await _innoController.ClearDown();
            await _seController.ClearDown();
            await _starterController.ClearDown();
            await _safetyBriefController.ClearDown();
        }

        /// <summary>
        /// Clears config before the profile store and drops the cached profile, so a later
        /// IsAccountMatch needs a fresh GetProfile or LoadProfile.
        /// </summary>
        public async Task ClearAllProfileDown()
        {
            await _configController.ClearDown();
            await _profileController.ClearDown();
            _profile = null;
        }

        /// <summary>
        /// Contains no await, so it completes synchronously and caches whatever App.Profile holds.
        /// </summary>
        public async Task<Profile> GetProfile()
        {
            _profile = App.Profile;
            return _profile;
        }
        /// <summary>
        /// Case-insensitive: a cached name of User1 matches user1. Throws if no profile has been
        /// cached.
        /// </summary>
        public bool IsAccountMatch(string newUsername)
        {
            return IsMatch(_profile.UserName, newUsername);
        }

        public async Task<bool> IsValid()
        {
            var profile = await GetProfile();
            if(!string.IsNullOrEmpty(profile.UserName) && !string.IsNullOrEmpty(profile.Password))
            {
                return true;
            }
            return false;
        }

        public async Task<bool> IsValidThirdParty()
        {
            var profile = await GetProfile();
            if (!string.IsNullOrEmpty(profile.FirstName) && !string.IsNullOrEmpty(profile.LastName) && !string.IsNullOrEmpty(profile.EmailAddress))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a fresh profile from config rather than from App.Profile. bool.TryParse accepts
        /// true in any letter case; a missing or unparsable value leaves Verified false. The UPN is
        /// the upper-cased username followed by AppConfig.UpnDomain, so abc becomes ABC plus that
        /// suffix.
        /// </summary>
        public async Task LoadProfile()
        {
            var username = await _configController.GetValue(DbConstants.ConfigDb.Username);
            var profileVerified = await _configController.GetValue(DbConstants.ConfigDb.ProfileVerified);

            var verified = false;
            bool.TryParse(profileVerified, out verified);

            _profile = new Profile
            {
                UserName = username,
                UPN = username.ToUpper() + AppConfig.UpnDomain,
                Verified = verified
            };
        }

        public async Task UpdateUsername(string upn)
        {
            // Keeps the text before the first @, so abc@xyz gives abc. Input without @ makes
            // IndexOf return -1 and Substring throw.
            var newUsername = upn.Substring(0, upn.IndexOf("@"));
            var profileVerified = await _configController.GetValue(DbConstants.ConfigDb.ProfileVerified);

            await _configController.Add(DbConstants.ConfigDb.Username, newUsername);
            
            var verified = false;
            bool.TryParse(profileVerified, out verified);
            
            // Refreshes the cache from App.Profile before the new username, UPN and verified flag
            // are applied and saved.
            await GetProfile();
            _profile.UserName = newUsername;
            _profile.UPN = newUsername.ToUpper() + AppConfig.UpnDomain;
            _profile.Verified = verified;
            await Save(_profile);
        }

        public async Task<bool> HasSyncOutstanding()
        {
            return await _meController.IHaveFeaturesToSyncAsync();
        }

        private bool IsMatch(string original, string current)
        {
            return original.ToLower() == current.ToLower();
        }

        /// <summary>
        /// The handler is attached before SaveAsync is awaited so it is in place when SaveCompleted
        /// fires; it copies the saved profile into App.Profile and the data container before
        /// notifying SaveComplete subscribers.
        /// </summary>
        public async Task Save(Profile profile)
        {
            App.ProfileManager.SaveCompleted += (s, e) =>
            {
                App.Profile = e.Profile;
                App.DataContainer.UpdateProfile(e.Profile);
                if (SaveComplete != null)
                {
                    SaveComplete(this, new EventArgs());
                }
            };

            await App.ProfileManager.SaveAsync(profile);
        }
    }
}
