/*
 * Storage outcome callbacks: not configured carries no data, while loaded and saved carry T event
 * data.
 */
using System;

namespace Jalrebex.Portable.Shared
{
    public interface IStorageHandlers<T> where T : EventArgs
    {
        EventHandler NotConfiguredEventHandler { get; set; }

        EventHandler<T> LoadedEventHandler { get; set; }

        EventHandler<T> SavedEventHandler { get; set; }
    }
}
