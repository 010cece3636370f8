/*
 * Supplies the class name looked up inside every loaded plugin assembly.
 */
namespace LordeTix.Server.Plugin
{
    class MyConstants
    {
        public const string PluginName = "Plugin";
    }
}
