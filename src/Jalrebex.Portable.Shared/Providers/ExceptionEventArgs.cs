/*
 * Wraps an exception for an event handler; it is set once in the constructor and may be null,
 * since nothing checks it.
 */
using System;

namespace Jalrebex.Portable.Shared.Providers
{
    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }
}
