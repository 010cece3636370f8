using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using Sagede.OfficeLine.Engine;

namespace LordeTix.Server.Plugin
{
    /// <summary>
    /// Service-Schnittstelle für LordeTix
    /// </summary>
    [ServiceContract(Namespace = "http://lordetix/applicationserver", Name = "LordeTixServerPlugin")]
    public interface ILordeTixServerPluginService
    {
        /// <summary>
        /// Serverplugin ausführen
        /// </summary>
        /// <param name="service">Key der Konfiguration (Config-Dateiname)</param>
        /// <param name="mode">auszuführender Modus</param>
        /// <param name="args">Aktionsargument(z.B. XML-Daten)</param>
        /// <param name="variables">Variablen</param>
        /// <param name="data">Datatables</param>
        /// <returns>ActionResult</returns>
        [OperationContract]
        ActionResult Execute(string service, string config, string mode, string args, Dictionary<string, object> variables, DataTable[] data);
    }

    /// <summary>
    /// Each plugin assembly implements this in a type named after the assembly plus ".Plugin",
    /// created through its parameterless constructor. It returns true on success, with a message in
    /// result and output variables in results.
    /// </summary>
    public interface IServerPlugin
    {
        /// <summary>
        /// Plugin ausführen
        /// </summary>
        bool Excute(Mandant mandant, string config, string mode, string args, Dictionary<string, object> variables,
            DataTable[] data, ref string result, ref Dictionary<string, object> results);
    }
}
