/*
 * Shared no-op disposable returned where logging scopes aren't supported.
 */
using System;

namespace Jalrebex.Selmenex
{
    public class NullScope : IDisposable
    {
        public static IDisposable Instance { get; } = new NullScope();

        public void Dispose()
        {
        }
    }
}
