// Stand-in for the game's HTTP server, run on its own:
//   dotnet run --project stubs/GameServer -- --port 5123
// prints the base URL (the value for SANDBOX_SERVER_URL) and serves until Ctrl+C.
using System;
using System.Threading;

namespace GameServerStub
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 0;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length)
                {
                    port = int.Parse(args[i + 1]);
                    i++;
                }
                else
                {
                    Console.Error.WriteLine("usage: GameServer [--port N]");
                    return 2;
                }
            }

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += delegate(object sender, ConsoleCancelEventArgs e)
            {
                e.Cancel = true;
                stop.Set();
            };
            using (GameServer server = GameServer.Start(port))
            {
                Console.WriteLine(server.BaseUrl);
                Console.Out.Flush();
                stop.WaitOne();
            }
            return 0;
        }
    }
}
