/*
 * A test plugin whose Excute echoes what the service handed it, so tests can check the call.
 * result joins config, mode and args with slashes; results holds the sum of a and b, the total row
 * count, the mandant's hash code and a call counter. Mode "throw" raises an exception instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Sagede.OfficeLine.Engine;

namespace LordeTix.Server.Plugin.Tests
{
    /// <summary>
    /// Testplugin: diese Assembly ist zugleich das Serverplugin "LordeTix.Server.Plugin.Tests"
    /// </summary>
    public class Plugin : IServerPlugin
    {
        /// <summary>
        /// Counts successful calls on this instance, letting tests see whether the service reuses
        /// it.
        /// </summary>
        private int _calls;

        public bool Excute(Mandant mandant, string config, string mode, string args, Dictionary<string, object> variables,
            DataTable[] data, ref string result, ref Dictionary<string, object> results)
        {
            if (mode == "throw")
            {
                // Thrown before _calls is raised, so a failed call isn't counted.
                throw new InvalidOperationException("Testfehler");
            }
            _calls++;
            result = config + "/" + mode + "/" + args;
            // With a=2, b="3", no tables and no mandant this gives Summe 5, Zeilen 0, Mandant
            // null.
            results = new Dictionary<string, object>
            {
                ["Summe"] = StaticConvert.AsInteger(variables["a"]) + StaticConvert.AsInteger(variables["b"]),
                ["Zeilen"] = data?.Sum(table => table.Rows.Count) ?? 0,
                ["Mandant"] = mandant?.GetHashCode(),
                ["Aufruf"] = _calls
            };
            return true;
        }
    }
}
