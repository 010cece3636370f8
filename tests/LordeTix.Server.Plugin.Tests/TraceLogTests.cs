/*
 * Checks that TraceLog's entries reach Console.Error in the expected form. CaptureLog swaps
 * Console.Error for a StringWriter, runs the action and returns what was written; ExecuteTests
 * uses it to read the log of failing calls.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace LordeTix.Server.Plugin.Tests
{
    public class TraceLogTests
    {
        internal static string CaptureLog(Action action)
        {
            var log = new StringWriter();
            TextWriter error = Console.Error;
            Console.SetError(log);
            try
            {
                action();
            }
            finally
            {
                // Restored in finally, so a failing action doesn't leave the global error stream
                // redirected for later tests.
                Console.SetError(error);
            }
            return log.ToString();
        }

        [Fact]
        public void WritesToServerLog()
        {
            string log = CaptureLog(() =>
            {
                TraceLog.LogVerbose("Aufruf {0} von {1}", 1, "Test");
                TraceLog.LogError("Fehler {0}", "A");
                // Both the outer and the inner exception get an ERROR line; the inner one is
                // searched anywhere because its position isn't fixed.
                TraceLog.LogException(new InvalidOperationException("außen", new ArgumentException("innen")));
                // Started right now, so the measured time is close to 0 ms and only the line's
                // prefix is checked.
                TraceLog.LogTime("Messung", Stopwatch.GetTimestamp());
            });
            string[] lines = log.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal("VERBOSE LordeTix.AppServerPlugin: Aufruf 1 von Test", lines[0]);
            Assert.Equal("ERROR LordeTix.AppServerPlugin: Fehler A", lines[1]);
            Assert.StartsWith("ERROR LordeTix.AppServerPlugin: außen,", lines[2]);
            Assert.Contains(lines, line => line.StartsWith("ERROR LordeTix.AppServerPlugin: innen,"));
            Assert.StartsWith("TIME LordeTix.AppServerPlugin: Messung: ", lines[lines.Length - 1]);
        }
    }
}
