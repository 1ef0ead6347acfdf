/*
 * Sends Microsoft.Extensions.Logging entries to App Center. Each entry that passes the configured
 * minimum level is formatted once. Error and Critical entries are reported to Crashes as handled
 * errors, and lower levels become Analytics events tagged with the level and category. Scopes are
 * not tracked.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace Jalrebex.Selmenex
{
    public class AppCenterLogger : ILogger
    {
        private readonly string _categoryName;
        private readonly LogLevel _configLogLevel;

        public AppCenterLogger(string categoryName, LogLevel logLevel)
        {
            _categoryName = categoryName;
            _configLogLevel = logLevel; 
        }

        public IDisposable BeginScope<TState>(TState state)
        {
            return NullScope.Instance;
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            // The check relies on enum order: with Warning configured, Information (2 < 3) is
            // dropped while Error (4) passes.
            return logLevel >= _configLogLevel;
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (!IsEnabled(logLevel))
                return;
        
            string log = formatter(state, exception);
            if (logLevel >= LogLevel.Error)
            {
                if (exception == null)
                    exception = new Exception(log);

                Crashes.TrackError(exception, new Dictionary<string, string> {
                    { "Message", log }
                });
            }
            else
            {
                // For example, a Warning in category "Sync" with text "slow" becomes "[Warning -
                // Sync] slow".
                string message = $"[{logLevel} - {_categoryName}] {log}";
                Analytics.TrackEvent(message);
              
            }
        }

    }
}
