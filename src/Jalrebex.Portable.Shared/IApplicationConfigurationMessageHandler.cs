/*
 * Exposes settable callbacks for continuing and for signalling that configuration is required.
 */
using System;

namespace Jalrebex.Portable.Shared
{
    public interface IApplicationConfigurationMessageHandler
    {
        EventHandler ContinueEventHandler { get; set; }

        EventHandler ConfigurationRequiredEventHandler { get; set; }
    }
}
