// Host (Unity's part): the command line: mono Host.exe [--data DIR] [--commands FILE] [--server PORT] | --serve PORT.
using System;
using System.IO;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        private const string Usage = "usage: Host.exe [--data DIR] [--commands FILE] [--server PORT]   or   Host.exe --serve PORT";

        public static int Main(string[] args)
        {
            string data = Path.Combine(Environment.CurrentDirectory, "gamedata");
            string commands = null;
            int serverPort = 0;
            int servePort = -1;
            // A flag with no value after it ends the loop. For example, with three arguments i
            // stops at 2, and the odd-count check below then exits with 2.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--data":
                        data = args[i + 1];
                        break;
                    case "--commands":
                        commands = args[i + 1];
                        break;
                    case "--server":
                        serverPort = int.Parse(args[i + 1]);
                        break;
                    case "--serve":
                        servePort = int.Parse(args[i + 1]);
                        break;
                    default:
                        Console.Error.WriteLine(Usage);
                        return 2;
                }
            }
            if (args.Length % 2 != 0)
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            // --serve takes precedence: the other flags parsed above are then ignored.
            if (servePort >= 0)
            {
                return Serve(servePort);
            }
            TextReader input = commands == null ? Console.In : new StreamReader(commands);
            using (var host = new GameHost(data, null, null, serverPort))
            {
                Console.WriteLine("host: data folder " + Path.GetFullPath(data) + (serverPort > 0 ? ", server stand-in on port " + serverPort : ", own server stand-in"));
                host.Start();
                Console.WriteLine("host: scenes " + host.Scenes());
                // A new server of its own knows no account: a stored one failing to sign in tries again.
                if (serverPort == 0 && host.ShowsStatus<TryAgainView>() && PlayerPrefs.HasKey(ElleLin.Backend.BackendUserService.USER_ID_PLAYERPREF_KEY))
                {
                    Console.WriteLine("host: no town yet; a data folder of an earlier run holds an account that only that run's server knew: use a new --data folder, or --serve/--server");
                }
                Console.WriteLine("host: ready; commands: print, tap PATH, type PATH TEXT, key Escape, wait SECONDS, pause, resume, drag DX DY, pinch D, network off|on, language NAME, quit, start [SCENE]");
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    // Blank lines are skipped without an echo, while a line starting with # is
                    // echoed and shows an empty result.
                    if (line.Trim().Length == 0)
                    {
                        continue;
                    }
                    Console.WriteLine("> " + line.Trim());
                    Console.WriteLine(host.Command(line));
                }
            }
            return 0;
        }

        /// <summary>Only the server stand-in, until standard input ends: several starts of the game (--server PORT) share its accounts and saves.</summary>
        private static int Serve(int port)
        {
            var server = GameHost.NewServer(port, GameHost.DefaultAssetsFolder);
            server.Start();
            Console.WriteLine("server stand-in on " + server.BaseUrl + " (ends with standard input)");
            // Any line read is ignored; only the end of standard input stops the server.
            while (Console.In.ReadLine() != null)
            {
            }
            server.Stop();
            return 0;
        }
    }
}
