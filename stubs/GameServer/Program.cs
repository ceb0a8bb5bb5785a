// Stand-in for the game's HTTP server, run on its own:
//   dotnet run --project stubs/GameServer -- --port 5123 --data DIR
// prints the base URL (the value for SANDBOX_SERVER_URL) and serves until Ctrl+C; with --data it
// keeps what it holds in DIR/gameserver.json and reads it back at start.
using System;
using System.Threading;

namespace GameServerStub
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 0;
            string folder = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length)
                {
                    port = int.Parse(args[i + 1]);
                    i++;
                }
                else if (args[i] == "--data" && i + 1 < args.Length)
                {
                    folder = args[i + 1];
                    i++;
                }
                else
                {
                    Console.Error.WriteLine("usage: GameServer [--port N] [--data DIR]");
                    return 2;
                }
            }

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += delegate(object sender, ConsoleCancelEventArgs e)
            {
                e.Cancel = true;
                stop.Set();
            };
            using (GameServer server = GameServer.Start(port, folder))
            {
                Console.WriteLine(server.BaseUrl);
                Console.Out.Flush();
                stop.WaitOne();
            }
            return 0;
        }
    }
}
