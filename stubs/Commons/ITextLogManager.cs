// Stand-in for the host layout library: hands out loggers from the application's logger factory.
using System;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace iText.Commons {
    public static class ITextLogManager {
        private static ILoggerFactory loggerFactory = NullLoggerFactory.Instance;

        /// <summary>Sets the factory the loggers come from; by default messages go nowhere.</summary>
        public static void SetLoggerFactory(ILoggerFactory factory) {
            loggerFactory = factory;
        }

        public static ILogger GetLogger(Type type) {
            return loggerFactory.CreateLogger(type);
        }
    }
}
