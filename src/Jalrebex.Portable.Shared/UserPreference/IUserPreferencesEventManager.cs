/*
 * Same callback trio as for credentials, but loaded and saved preferences arrive as a
 * KeyPairCollection inside KeyPairCollectionEventArgs.
 */
using System;
using Jalrebex.Portable.Shared.Structures;

namespace Jalrebex.Portable.Shared.UserPreference
{
    public interface IUserPreferencesEventManager
    {
        EventHandler NotConfiguredHandler { get; set; }

        EventHandler<KeyPairCollectionEventArgs> LoadedHandler { get; set; }

        EventHandler<KeyPairCollectionEventArgs> SavedHandler { get; set; }
    }
}
