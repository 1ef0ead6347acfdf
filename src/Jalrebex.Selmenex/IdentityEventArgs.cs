/*
 * Event payload carrying one identity string, set only through the constructor.
 */
using System;

namespace Jalrebex.Selmenex
{
    public class IdentityEventArgs : EventArgs
    {
        public IdentityEventArgs(string identity)
            => Identity = identity;
        public string Identity { get; private set; }
    }
}
