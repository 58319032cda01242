using System.ServiceProcess;

namespace ZalleBex
{
    /// <summary>
    /// Entry point; the service runs only under the Service Control Manager, not as a console
    /// program.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Punto de entrada principal de la aplicación.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[]
            {
                new iZalleBex()
            };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
