/*
 * Event data carrying a KeyPairCollection, set once at construction, for the user-preference
 * loaded and saved callbacks.
 */
using System;

namespace Jalrebex.Portable.Shared.Structures
{
    public class KeyPairCollectionEventArgs : EventArgs
    {
        public KeyPairCollectionEventArgs(KeyPairCollection keyPairCollection)
        {
            KeyPairCollection = keyPairCollection;
        }

        public KeyPairCollection KeyPairCollection { get; private set; }
    }
}
