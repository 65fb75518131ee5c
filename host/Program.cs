// Host (Unity's part): the command line: mono Host.exe [--data DIR] [--commands FILE].
using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Path.Combine(Environment.CurrentDirectory, "gamedata");
            string commands = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data")
                {
                    data = args[i + 1];
                }
                else if (args[i] == "--commands")
                {
                    commands = args[i + 1];
                }
                else
                {
                    Console.Error.WriteLine("usage: Host.exe [--data DIR] [--commands FILE]");
                    return 2;
                }
            }
            TextReader input = commands == null ? Console.In : new StreamReader(commands);
            using (var host = new GameHost(data))
            {
                Console.WriteLine("host: server stand-in, data folder " + Path.GetFullPath(data));
                host.Start();
                Console.WriteLine("host: scenes " + host.Scenes());
                Console.WriteLine("host: ready; commands: print, tap PATH, type PATH TEXT, key Escape, wait SECONDS, pause, resume, language NAME, quit, start");
                string line;
                while ((line = input.ReadLine()) != null)
                {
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
    }
}
