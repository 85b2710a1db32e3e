using System.ServiceProcess;

namespace MouseService
{
    static class Program
    {
        /// <summary>
        /// The service's entry point.
        /// </summary>
        static void Main()
        {
            ServiceBase.Run(new MouseService());
        }
    }
}
