// Stand-in for the game's server (not rebuilt): plain. The console program listens on 127.0.0.1 at
// the port the setting GAME_SERVER_PORT names (default 5080, the game's default GAME_SERVER_URL is
// http://127.0.0.1:5080/) and prints each request it reads and the reply it gives, until Ctrl+C.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string setting = Environment.GetEnvironmentVariable(Server.PortVariable);
            int port = string.IsNullOrEmpty(setting) ? Server.DefaultPort : int.Parse(setting);
            using (ManualResetEventSlim stop = new ManualResetEventSlim())
            using (Server server = Server.Start(port, Console.WriteLine))
            {
                Console.WriteLine("Game server stand-in at " + server.Url + " (Ctrl+C stops it)");
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                stop.Wait();
            }
            return 0;
        }
    }
}
