/*
 * Credential storage callbacks: not configured carries no data, while loaded and saved carry
 * UserCredentialsEventArgs.
 */
using System;

namespace Jalrebex.Portable.Shared.UserCredentials
{
    public interface IUserCredentialsEventManager
    {
        EventHandler NotConfiguredHandler { get; set; }

        EventHandler<UserCredentialsEventArgs> LoadedHandler { get; set; }

        EventHandler<UserCredentialsEventArgs> SavedHandler { get; set; }
    }
}
