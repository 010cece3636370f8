/*
 * Implements the SOAP Execute operation. It checks the input, hands the call to the shared
 * PluginDomain and packs the outcome into an ActionResult. Requests with no variables or no
 * service name are rejected with a message before any plugin is loaded. Otherwise the current
 * service context's Mandant and all arguments go to PluginDomain.Instance.ExecutePlugin, and its
 * result text and output variables are copied into the reply. Exceptions become an unsuccessful
 * result that carries the message and stack trace.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Sagede.ApplicationServer.OfficeLine;

namespace LordeTix.Server.Plugin
{
    /// <summary>
    /// Service-Schnittstelle für LordeTix
    /// </summary>
    class PluginService : ILordeTixServerPluginService
    {
        ActionResult ILordeTixServerPluginService.Execute(string service, string config, string mode, string args,
            Dictionary<string, object> variables, DataTable[] data)
        {
            var result = new ActionResult();
            try
            {
                TraceLog.LogVerbose("LordeTixServerPluginService SOAP Execute service {0} config {1} mode {2} args {3} variables {4} tables {5}",
                    service, config, mode, args, variables?.Count, data?.Length);
                // An empty dictionary counts as missing, so callers must send at least one
                // variable even when the plugin needs none.
                if (variables == null || variables.Count == 0)
                {
                    result.Successfull = false;
                    result.Result = "Es wurden keine Variablen übergeben";
                }
                else
                {
                    bool success = true;
                    string resultString = string.Empty;

                    if (string.IsNullOrEmpty(service))
                    {
                        success = false;
                        resultString = StaticConvert.Append(resultString, "Kein Service angegeben");
                    }

                    if (success)
                    {
                        Dictionary<string, object> resultVariables = null;
                        // resultVariables starts as null and stays null in the reply unless the
                        // plugin assigns it.
                        success = PluginDomain.Instance.ExecutePlugin(ServiceContext.Current.Mandant, service, config, mode, args, variables, data, ref resultString, ref resultVariables);
                        result.Variables = resultVariables;
                    }
                    result.Successfull = success;
                    result.Result = resultString;
                }
            }
            catch (Exception e)
            {
                TraceLog.LogException(e);
                // Message and stack trace are joined with Append's default CRLF separator.
                result.Result = StaticConvert.Append(e.Message, e.StackTrace);
                result.Successfull = false;
            }
            finally
            {
                TraceLog.LogVerbose("LordeTixServerPluginService SOAP Execute successfull {0}", result.Successfull);
            }
            return result;
        }
    }
}
