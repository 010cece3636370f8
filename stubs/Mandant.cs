// Stand-in for the application server's mandant (not rebuilt): src/ only passes it on to the plugins.
namespace Sagede.OfficeLine.Engine
{
    public class Mandant
    {
    }
}
