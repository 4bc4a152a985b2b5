/*
 * Looks up a message identifier by name, broadcasts it once with zero parameters, then exits.
 */
using Utility;

namespace StopTray
{
    class Program
    {
        static void Main(string[] args)
        {
            var mxshutdown = UsefulFunctions.RegisterWindowMessage("ShutdownCloudTray");
            UsefulFunctions.BroadcastNotifyMessage(mxshutdown, 0, 0);
        }
    }
}
