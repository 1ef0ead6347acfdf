/*
 * Carries one data item and the provider action applied to it; both are set once in the
 * constructor and cannot be changed afterwards.
 */
using System;

namespace Jalrebex.Portable.Shared.Providers
{
    public class DataProviderEventArgs<T> : EventArgs
    {
        public DataProviderEventArgs(T data, ProviderActionType action)
        {
            Data = data;
            Action = action;
        }

        public T Data { get; private set; }

        public ProviderActionType Action { get; private set; }
    }
}
