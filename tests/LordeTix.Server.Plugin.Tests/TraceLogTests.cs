using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace LordeTix.Server.Plugin.Tests
{
    public class TraceLogTests
    {
        [Fact]
        public void WritesToServerLog()
        {
            var log = new StringWriter();
            TextWriter error = Console.Error;
            Console.SetError(log);
            try
            {
                TraceLog.LogVerbose("Aufruf {0} von {1}", 1, "Test");
                TraceLog.LogError("Fehler {0}", "A");
                TraceLog.LogException(new InvalidOperationException("außen", new ArgumentException("innen")));
                TraceLog.LogTime("Messung", Stopwatch.GetTimestamp());
            }
            finally
            {
                Console.SetError(error);
            }
            string[] lines = log.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal("VERBOSE LordeTix.AppServerPlugin: Aufruf 1 von Test", lines[0]);
            Assert.Equal("ERROR LordeTix.AppServerPlugin: Fehler A", lines[1]);
            Assert.StartsWith("ERROR LordeTix.AppServerPlugin: außen,", lines[2]);
            Assert.Contains(lines, line => line.StartsWith("ERROR LordeTix.AppServerPlugin: innen,"));
            Assert.StartsWith("TIME LordeTix.AppServerPlugin: Messung: ", lines[lines.Length - 1]);
        }
    }
}
