/*
 * Event payload carrying one set of user credentials, passed in through the constructor; handlers
 * cannot replace it afterwards.
 */
using System;

namespace Jalrebex.Portable.Shared.UserCredentials
{
    public class UserCredentialsEventArgs : EventArgs
    {
        public UserCredentialsEventArgs(IUserCredentials userCredentials)
        {
            UserCredentials = userCredentials;
        }

        public IUserCredentials UserCredentials { get; private set; }
    }
}
