// Example host: does the application server's part for PluginService and serves it over SOAP.
using System;
using System.ServiceModel;
using LordeTix.Server.Plugin;
using Sagede.ApplicationServer.OfficeLine;
using Sagede.OfficeLine.Engine;

namespace LordeTix.Host
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "http://127.0.0.1:8733/LordeTix";
            // Loading by name with throwOnError true stops the host at startup if the plugin
            // service assembly cannot be found.
            Type serviceType = Type.GetType("LordeTix.Server.Plugin.PluginService, LordeTix.Server.Plugin", true);
            // Set before the host opens, so calls that read ServiceContext.Current get this
            // Mandant.
            ServiceContext.Current = new ServiceContext { Mandant = new Mandant() };

            using (var host = new ServiceHost(serviceType, new Uri(address)))
            {
                // The empty relative address puts the endpoint at the base address itself.
                host.AddServiceEndpoint(typeof(ILordeTixServerPluginService), new BasicHttpBinding(), "");
                host.Open();
                Console.WriteLine("LordeTixServerPlugin hört auf " + address + " (Enter beendet)");
                Console.ReadLine();
            }
        }
    }
}
