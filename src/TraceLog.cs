/*
 * Static facade over one lazily created logger, through which the other classes write verbose,
 * error, exception and timing entries. Creating the logger is locked, so concurrent first calls
 * still produce a single instance.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Sagede.Core.Logging;
using Sagede.OfficeLine.Engine;

namespace LordeTix.Server.Plugin
{
    public class TraceLog
    {
        private static readonly object LockObject = new object();
        private static ILogger _logger = null;

        private static ILogger Logger
        {
            get
            {
                lock (LockObject)
                {
                    if (_logger == null)
                    {
                        _logger = LogManager.GetLogger("LordeTix", "LordeTix.AppServerPlugin");
                    }
                    return _logger;
                }
            }
        }

        public static void LogVerbose(string message, params object[] args)
        {
            // args are passed through as format values for the placeholders in message.
            Logger.LogVerbose(message, args);
        }

        public static void LogError(string message, params string[] args)
        {
            Logger.LogError(message, args);
        }

        public static void LogException(Exception ex)
        {
            // A null exception is ignored.
            if (ex == null) return;

            Logger.Error($"{ex.Message},{Environment.NewLine},{ex.StackTrace}");

            if (ex.InnerException != null)
            {
                // Inner exceptions are logged recursively as separate entries, outermost first,
                // each with its own message and stack trace.
                LogException(ex.InnerException);
            }
        }

        public static void LogTime(string measurement, long start)
        {
            Logger.LogTime(measurement, start);
        }
    }

}
