using System;
using Jalrebex.Portable.Shared.Structures;

namespace Jalrebex.Portable.Shared.Providers
{
    /// <summary>
    /// Provider for serializable data, reporting actions and exceptions through handlers.
    /// </summary>
    public interface IDataProvider<T> where T : ICanSerialize
    {
        EventHandler<DataProviderEventArgs<T>> Action { get; set; }

        EventHandler<ExceptionEventArgs> Exception { get; set; }

        /// <summary>
        /// Generic save method for serializable object
        /// </summary>
        T Save(T data);

        /// <summary>
        /// Generic load method to deserialize object
        /// </summary>
        T Load();

        /// <summary>
        /// Raises Action with the data and whether it was loaded or saved.
        /// </summary>
        void OnAction(T data, ProviderActionType action);

        /// <summary>
        /// Raises Exception instead of throwing.
        /// </summary>
        void OnException(Exception exception);
    }
}
