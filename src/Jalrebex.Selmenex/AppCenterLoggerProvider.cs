/*
 * Creates an AppCenterLogger for each category, and every logger shares the minimum level given at
 * construction; the provider holds no resources, so disposing it does nothing.
 */
using Microsoft.Extensions.Logging;
using System;

namespace Jalrebex.Selmenex
{
    public class AppCenterLoggerProvider : ILoggerProvider , IDisposable
    {
        private readonly LogLevel _logLevel;
        public AppCenterLoggerProvider(LogLevel logLevel)
        {
            _logLevel = logLevel;
        }
        public ILogger CreateLogger(string categoryName)
        {
            return new AppCenterLogger(categoryName, _logLevel);
        }

        public void Dispose()
        {
           //Do nothing
        }
    }
}
