/*
 * Loads plugin assemblies from disk, creates their plugin class and caches the instances by
 * service key, then forwards execution calls to them. ExecutePlugin is the entry point. Under a
 * lock it looks the key up in the cache, and on a miss it calls LoadPlugin, which appends ".dll",
 * resolves the path through GetAssembly and creates "<AssemblyName>.Plugin" if that type
 * implements IServerPlugin. Failures at each stage are logged and returned as null or false rather
 * than thrown. UnloadPlugins empties the cache and unloads a named AppDomain if one was created,
 * and Dispose calls it without reinitialising.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using Sagede.OfficeLine.Engine;

namespace LordeTix.Server.Plugin
{
    internal class PluginDomain : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// Cache from the service string exactly as the caller passed it to the plugin instance. It
        /// is read and written only under _pluginsLock and is replaced by UnloadPlugins.
        /// </summary>
        private Dictionary<string, IServerPlugin> _plugins;

        /// <summary>
        /// An empty name means the current AppDomain is used and is never unloaded.
        /// </summary>
        private string _pluginDomain;

        private AppDomain _appDomain;

        /// <summary>
        /// Applicationverzeichnis des AppServers
        /// </summary>
        private string _appDir;

        /// <summary>
        /// Created lazily by Instance with an empty domain name.
        /// </summary>
        private static PluginDomain _singleInstance;

        /// <summary>
        /// Serialises cache lookup and insertion, so concurrent first calls for one service load
        /// and add it only once.
        /// </summary>
        private readonly object _pluginsLock = new object();

        public PluginDomain(string sPluginDomain = "")
        {
            _pluginDomain = sPluginDomain;
            _plugins = new Dictionary<string, IServerPlugin>();
            InitAppDomain();
            // Base folder for relative plugin paths in GetAssembly.
            _appDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        private void InitAppDomain()
        {
            if (string.IsNullOrEmpty(_pluginDomain))
            {
                _appDomain = AppDomain.CurrentDomain;
            }
            else
            {
                _appDomain = AppDomain.CreateDomain(_pluginDomain);
            }
        }

        public Assembly GetAssembly(string assemblyPath)
        {
            try
            {
                TraceLog.LogVerbose("Lade Erweiterung " + assemblyPath);
                // A relative path missing from the working directory is resolved against _appDir,
                // e.g. "Foo.dll" becomes "<appDir>\Foo.dll". A relative path that does exist there
                // is passed on unchanged.
                if (!Path.IsPathRooted(assemblyPath) && !File.Exists(Path.GetFullPath(assemblyPath)))
                {
                    assemblyPath = Path.Combine(_appDir, assemblyPath);
                }

                TraceLog.LogVerbose("Erweiterungpfad " + assemblyPath);
                return Assembly.LoadFrom(assemblyPath);
            }
            catch (Exception exception)
            {
                TraceLog.LogException(exception);
                // Null tells LoadPlugin that the assembly could not be loaded.
                return null;
            }
        }

        public IServerPlugin LoadPlugin(string service)
        {
            try
            {
                string assemblyPath = service;
                // Case-insensitive check, so "Foo.DLL" is kept as is while "Foo" becomes
                // "Foo.dll".
                if (!assemblyPath.ToLower().EndsWith(".dll"))
                {
                    assemblyPath += ".dll";
                }

                IServerPlugin serverPlugin = null;
                Assembly assembly = GetAssembly(assemblyPath);
                if (assembly != null)
                {
                    try
                    {
                        // The expected type is the assembly's simple name plus ".Plugin", e.g.
                        // "Foo" gives "Foo.Plugin". If the type is absent, GetType yields null,
                        // IsAssignableFrom(null) is false and no instance is created.
                        var type = assembly.GetType(assembly.GetName().Name + "." + MyConstants.PluginName);
                        if (typeof(IServerPlugin).IsAssignableFrom(type))
                        {
                            // Needs a parameterless constructor; errors thrown while constructing
                            // are caught below.
                            serverPlugin = (IServerPlugin)Activator.CreateInstance(type);
                        }
                    }
                    catch (Exception exception)
                    {
                        TraceLog.LogException(exception);
                        serverPlugin = null;
                    }
                }

                if (serverPlugin != null)
                {
                    TraceLog.LogVerbose("Die Erweiterung " + service + " wurde geladen.");
                }
                else
                {
                    TraceLog.LogVerbose("Die Erweiterung " + service + " wurde nicht geladen!");
                }
                return serverPlugin;
            }
            catch (Exception ex)
            {
                TraceLog.LogException(ex);
                return null;
            }
        }

        public void UnloadPlugins(bool reinit = true)
        {
            try
            {
                // if a local appdomain then unload app domain
                if ((_appDomain != null) && (!string.IsNullOrEmpty(_pluginDomain)))
                {
                    // Only a domain created through a non-empty name is unloaded.
                    AppDomain.Unload(_appDomain);
                }
                if (_plugins != null)
                {
                    _plugins.Clear();
                    _plugins = null;
                }

                // Without reinit, _plugins stays null, which is the state Dispose leaves behind.
                if (reinit)
                {
                    _plugins = new Dictionary<string, IServerPlugin>();
                    InitAppDomain();
                }
            }
            catch (Exception exception)
            {
                TraceLog.LogException(exception);
            }
        }

        /// <summary>
        /// Aufrufen einer PlugIn-Funktion
        /// </summary>
        /// <param name="service">Name der Erweiterung oder Pfad zur Erweiterung</param>
        /// <param name="mode">Modus</param>
        /// <param name="args">Argumente</param>
        /// <param name="variables">Variablen</param>
        /// <param name="data">Tabellendaten</param>
        /// <param name="result">Fehlermeldung</param>
        /// <param name="results">Rückgabeparameter</param>
        /// <returns>Wahr wenn Plugin erfolgreich ausgeführt</returns>
        public bool ExecutePlugin(Mandant mandant, string service, string config, string mode, string args, Dictionary<string, object> variables,
            DataTable[] data, ref string result, ref Dictionary<string, object> results)
        {
            try
            {
                // The service string is also the cache key, so "Foo" and "Foo.dll" get separate
                // cache entries even though both load Foo.dll.
                if (string.IsNullOrEmpty(service))
                {
                    return false;
                }

                IServerPlugin plugin = null;
                lock (_pluginsLock)
                {
                    if (_plugins.ContainsKey(service))
                    {
                        plugin = _plugins[service];
                    }
                    else
                    {
                        // Loading runs inside the lock, so other callers wait for it. A failed
                        // load is not cached, so the next call tries again.
                        plugin = LoadPlugin(service);
                        if (plugin != null)
                        {
                            _plugins.Add(service, plugin);
                        }
                    }
                }

                if (plugin != null)
                {
                    // Runs outside the lock, so one cached instance can serve several callers at
                    // the same time.
                    return plugin.Excute(mandant, config, mode, args, variables, data, ref result, ref results);
                }
                else
                {
                    lock (_pluginsLock)
                    {
                        // Logs "not found" only if no other caller has cached the service in the
                        // meantime.
                        if (!_plugins.ContainsKey(service))
                            TraceLog.LogError("Plugin " + service + " nicht gefunden!");
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                TraceLog.LogException(ex);
                return false;
            }
        }

        public static PluginDomain Instance
        {
            get
            {
                // Created on first access and bound to the current AppDomain.
                if (_singleInstance == null)
                {
                    _singleInstance = new PluginDomain("");
                }

                return _singleInstance;
            }
        }

        #region IDisposable Support
        private bool disposedValue = false; // Dient zur Erkennung redundanter Aufrufe.

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Passes false so the cache is not rebuilt after disposal.
                    UnloadPlugins(false);
                }

                disposedValue = true;
            }
        }

        // Dieser Code wird hinzugefügt, um das Dispose-Muster richtig zu implementieren.
        void IDisposable.Dispose()
        {
            // Ändern Sie diesen Code nicht. Fügen Sie Bereinigungscode in Dispose(bool disposing) weiter oben ein. 
            Dispose(true);
        }
        #endregion

    }
}
