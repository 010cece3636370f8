// Stand-in for the application server's service context (not rebuilt): the host sets the current one with its mandant.
using Sagede.OfficeLine.Engine;

namespace Sagede.ApplicationServer.OfficeLine
{
    public class ServiceContext
    {
        public static ServiceContext Current { get; set; }

        public Mandant Mandant { get; set; }
    }
}
