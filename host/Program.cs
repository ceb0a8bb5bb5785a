// The host's command line: starts the game server stand-in with its file in the data folder
// (unless SANDBOX_SERVER_URL points at one), starts the game through Main, then reads one command
// a line from standard input.
using System;
using System.IO;
using GameServerStub;

namespace SandboxHost
{
    public static class Program
    {
        /// <summary>
        /// Options: --offline (no network: no server is started, the server URL is a loopback port
        /// where nothing listens, and the game plays offline).
        /// </summary>
        public static int Main(string[] args)
        {
            GameServer server = null;
            bool offline = Array.IndexOf(args, "--offline") >= 0;
            if (offline)
            {
                // A device without a network: the game finds none and plays from its local saves.
                UnityEngine.Application.internetReachability = UnityEngine.NetworkReachability.NotReachable;
                Environment.SetEnvironmentVariable("SANDBOX_SERVER_URL", "http://127.0.0.1:" + GameServer.FreePort() + "/");
            }
            else if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SANDBOX_SERVER_URL")))
            {
                server = GameServer.Start(0, UnityEngine.Application.persistentDataPath);
                Environment.SetEnvironmentVariable("SANDBOX_SERVER_URL", server.BaseUrl);
            }
            try
            {
                // What the game writes to the console goes to stderr, as Unity keeps it off the
                // screen; stdout carries only the answers to the commands.
                TextWriter stdout = Console.Out;
                Console.SetOut(Console.Error);
                GameHost host = new GameHost();
                host.Start();
                return Run(host, Console.In, stdout);
            }
            finally
            {
                if (server != null) server.Dispose();
            }
        }

        /// <summary>
        /// Commands: click PATH | type PATH = TEXT | wait SECONDS | show | quit. PATH is a hierarchy
        /// path such as "UI Root/loginFrame(Clone)/slot1".
        /// </summary>
        public static int Run(GameHost host, TextReader input, TextWriter output)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                int space = line.IndexOf(' ');
                string cmd = space < 0 ? line : line.Substring(0, space);
                string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
                try
                {
                    switch (cmd)
                    {
                        case "click":
                            host.Click(rest);
                            break;
                        case "type":
                            // A path may hold spaces ("UI Root/..."), so " = " separates the text;
                            // "type PATH =" empties the field.
                            if (rest.EndsWith(" =", StringComparison.Ordinal)) rest += " ";
                            int eq = rest.IndexOf(" = ", StringComparison.Ordinal);
                            if (eq < 0) throw new ArgumentException("type PATH = TEXT");
                            host.Type(rest.Substring(0, eq), rest.Substring(eq + 3));
                            break;
                        case "wait":
                            host.Wait(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
                            break;
                        case "show":
                            output.Write(host.Show());
                            output.WriteLine("--");
                            break;
                        case "quit":
                            return 0;
                        default:
                            output.WriteLine("unknown command: " + cmd);
                            break;
                    }
                }
                catch (ArgumentException e)
                {
                    output.WriteLine("error: " + e.Message);
                }
                output.Flush();
                if (UnityEngine.EngineHost.QuitRequested)
                {
                    output.WriteLine("the game quit");
                    return 1;
                }
            }
            return 0;
        }
    }
}
