/*
 * Tests the plugin service's Execute both directly, on an instance created by reflection, and over
 * SOAP through a ServiceHost, with this test assembly's Plugin class as the plugin named by
 * PluginName. The constructor sets the static ServiceContext.Current to a fresh Mandant for every
 * test, and some tests redirect Console.Error or change the working directory, all of which is
 * process-wide state. Turning off xUnit's parallel runs keeps tests from overwriting each other's
 * context, log capture or directory. Most tests go through Execute, which always sends config
 * "cfg", args "<x/>", variables a=2 and b="3", and no tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Sagede.ApplicationServer.OfficeLine;
using Sagede.OfficeLine.Engine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LordeTix.Server.Plugin.Tests
{
    public class ExecuteTests
    {
        /// <summary>
        /// Equals this test assembly's name, so asking the service for it loads the Plugin class in
        /// this file's project.
        /// </summary>
        private const string PluginName = "LordeTix.Server.Plugin.Tests";

        /// <summary>
        /// Passing true makes a missing type throw at class setup instead of giving null.
        /// </summary>
        private static readonly Type ServiceType = Type.GetType("LordeTix.Server.Plugin.PluginService, LordeTix.Server.Plugin", true);

        private readonly Mandant _mandant = new Mandant();

        /// <summary>
        /// Typed as the service interface, so tests call Execute as a SOAP client would; xUnit
        /// builds a new class instance, and so a new service, for each test.
        /// </summary>
        private readonly ILordeTixServerPluginService _service = (ILordeTixServerPluginService)Activator.CreateInstance(ServiceType);

        public ExecuteTests()
        {
            ServiceContext.Current = new ServiceContext { Mandant = _mandant };
        }

        private static Dictionary<string, object> Variables()
        {
            // a is an int and b a string, so the plugin's sum 2 + 3 = 5 is only correct if both
            // kinds convert.
            return new Dictionary<string, object> { ["a"] = 2, ["b"] = "3" };
        }

        private ActionResult Execute(string service, string mode = "Summe")
        {
            return _service.Execute(service, "cfg", mode, "<x/>", Variables(), null);
        }

        [Fact]
        public void ExecuteOverSoapRunsPluginWithMandant()
        {
            // Port 0 lets the system pick a free port; the listener is stopped again so the
            // ServiceHost can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var address = new Uri("http://127.0.0.1:" + port + "/LordeTix");
            var table = new DataTable("Positionen");
            table.Columns.Add("Nr", typeof(int));
            table.Rows.Add(1);
            table.Rows.Add(2);

            using (var host = new ServiceHost(ServiceType, address))
            {
                host.AddServiceEndpoint(typeof(ILordeTixServerPluginService), new BasicHttpBinding(), "");
                host.Open();
                var factory = new ChannelFactory<ILordeTixServerPluginService>(new BasicHttpBinding(), address.ToString());
                ActionResult result = factory.CreateChannel().Execute(PluginName, "cfg", "Summe", "<x/>", Variables(), new[] { table });
                factory.Close();

                Assert.True(result.Successfull, result.Result);
                Assert.Equal("cfg/Summe/<x/>", result.Result);
                Assert.Equal(5, result.Variables["Summe"]);
                Assert.Equal(2, result.Variables["Zeilen"]);
                // The plugin returns the hash code of the mandant it received, so equality shows
                // the call over SOAP still reached the Mandant set in the constructor.
                Assert.Equal(_mandant.GetHashCode(), result.Variables["Mandant"]);
            }
        }

        [Fact]
        public void RefusesCallWithoutVariablesOrService()
        {
            // A null dictionary and an empty one must give the same refusal.
            foreach (var variables in new[] { null, new Dictionary<string, object>() })
            {
                ActionResult result = _service.Execute(PluginName, "cfg", "Summe", "", variables, null);
                Assert.False(result.Successfull);
                Assert.Equal("Es wurden keine Variablen übergeben", result.Result);
            }

            // Variables are present here, so this failure can only come from the empty service
            // name.
            ActionResult noService = Execute("");
            Assert.False(noService.Successfull);
            Assert.Equal("Kein Service angegeben", noService.Result);
        }

        [Theory]
        [InlineData("Unbekannt", "Plugin Unbekannt nicht gefunden!")]
        [InlineData("Sagede.Stubs", "Die Erweiterung Sagede.Stubs wurde nicht geladen!")]
        public void UnknownPluginOrDllWithoutPluginFailsAndIsLogged(string service, string logLine)
        {
            // Failures are only visible in the log, so the text written to Console.Error is
            // captured and searched for the expected line.
            string log = TraceLogTests.CaptureLog(() => Assert.False(Execute(service).Successfull));
            Assert.Contains("LordeTix.AppServerPlugin: " + logLine, log);
        }

        [Fact]
        public void LoadsPluginBesideServerDllWithOrWithoutDllAndByPathAndKeepsIt()
        {
            string currentDirectory = Environment.CurrentDirectory;
            // With the working directory moved to the temp folder, a bare name can't be found
            // relative to it, so the plugin must be found beside the server dll; the finally block
            // restores the process-wide directory.
            Environment.CurrentDirectory = Path.GetTempPath();
            try
            {
                foreach (var service in new[] { PluginName, PluginName + ".dll", typeof(Plugin).Assembly.Location })
                {
                    ActionResult first = Execute(service);
                    ActionResult second = Execute(service);
                    Assert.True(first.Successfull, service + ": " + first.Result);
                    Assert.Equal(5, first.Variables["Summe"]);
                    // The Aufruf counter grows by one between the two calls, which shows the
                    // service keeps and reuses the same plugin instance.
                    Assert.Equal((int)first.Variables["Aufruf"] + 1, second.Variables["Aufruf"]);
                }
            }
            finally
            {
                Environment.CurrentDirectory = currentDirectory;
            }
        }

        [Fact]
        public void ExceptionInPluginFails()
        {
            // Mode "throw" makes Plugin throw; the service must answer with a failure and no
            // variables rather than let the exception through.
            ActionResult result = Execute(PluginName, "throw");
            Assert.False(result.Successfull);
            Assert.Null(result.Variables);
        }
    }
}
