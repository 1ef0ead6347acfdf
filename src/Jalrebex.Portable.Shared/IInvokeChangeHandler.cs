/*
 * Exposes a settable Changed callback carrying event data of type T.
 */
using System;

namespace Jalrebex.Portable.Shared
{
    public interface IInvokeChangeHandler<T> where T : EventArgs
    {
        EventHandler<T> Changed { get; set; }
    }
}
