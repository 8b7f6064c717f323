// Stand-in for the app's backend (the service behind Keys.ServiceUrlInternet, not available here):
// starts the in-memory server. Port: args[0], else MINVENTORY_SERVER_PORT, else 5080;
// newest app build (app_vr): MINVENTORY_APP_VR, else 1. Runs until Ctrl+C or kill.
using System;
using System.Threading;

namespace InventoryServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0])
                : int.TryParse(Environment.GetEnvironmentVariable("MINVENTORY_SERVER_PORT"), out int p) ? p : 5080;
            int appVr = int.TryParse(Environment.GetEnvironmentVariable("MINVENTORY_APP_VR"), out int v) ? v : 1;
            using var server = Server.Start(port, appVr);
            Console.WriteLine($"InventoryServer listening on {server.BaseUrl} (app_vr {appVr}); Ctrl+C stops it.");
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.Wait();
        }
    }
}
