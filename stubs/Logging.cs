// Stand-in for the application server's log (not rebuilt): each entry is one line on the standard error stream.
// LogTime reads its start on the Stopwatch clock (Stopwatch.GetTimestamp()).
using System;
using System.Diagnostics;

namespace Sagede.Core.Logging
{
    public interface ILogger
    {
        void LogVerbose(string message, params object[] args);

        void LogError(string message, params object[] args);

        void Error(string message);

        void LogTime(string measurement, long start);
    }

    public static class LogManager
    {
        public static ILogger GetLogger(string area, string name)
        {
            return new Logger(name);
        }

        private class Logger : ILogger
        {
            private readonly string _name;

            public Logger(string name)
            {
                _name = name;
            }

            public void LogVerbose(string message, params object[] args)
            {
                Write("VERBOSE", message, args);
            }

            public void LogError(string message, params object[] args)
            {
                Write("ERROR", message, args);
            }

            public void Error(string message)
            {
                Write("ERROR", message);
            }

            public void LogTime(string measurement, long start)
            {
                long elapsed = (Stopwatch.GetTimestamp() - start) * 1000 / Stopwatch.Frequency;
                Write("TIME", measurement + ": " + elapsed + " ms");
            }

            private void Write(string level, string message, params object[] args)
            {
                if (args != null && args.Length > 0)
                {
                    message = string.Format(message, args);
                }
                Console.Error.WriteLine(level + " " + _name + ": " + message);
            }
        }
    }
}
