/*
 * Starts the push service under the Windows service control manager or, when run interactively,
 * calls Run directly and then sleeps in a loop so the process stays alive.
 */
using System;
using System.ServiceProcess;
using System.Threading;

namespace Pusher
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            // UserInteractive is false when the service control manager launches the process.
            if (!Environment.UserInteractive)
            {
                ServiceBase[] ServicesToRun;
                ServicesToRun = new ServiceBase[] 
			                 { 
				                 new PusherService() 
			                 };
                ServiceBase.Run(ServicesToRun);
            }
            else
            {
                PusherService service = new PusherService();
                service.Run();

                bool q = false;
                while (!q)
                    Thread.Sleep(500);

                service.Stop();
            }
        }
    }
}
