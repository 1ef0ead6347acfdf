/*
 * Adds callbacks for each outcome to the continue and configuration-required ones: success,
 * failure, unable to validate, and a missing user, application or application user.
 */
using System;

namespace Jalrebex.Portable.Shared
{
    public interface IApplicationConfigurationHandler : IApplicationConfigurationMessageHandler
    {
        EventHandler UnableToValidateEventHandler { get; set; }

        EventHandler UserNotFoundEventHandler { get; set; }

        EventHandler ApplicationNotFoundEventHandler { get; set; }

        EventHandler ApplicationUserNotFoundEventHandler { get; set; }

        EventHandler OkEventHandler { get; set; }

        EventHandler FailedEventHandler { get; set; }
    }
}
