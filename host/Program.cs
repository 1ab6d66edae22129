using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string server = null;
            bool verbose = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--server" && i + 1 < args.Length) server = args[++i];
                else if (args[i] == "--verbose") verbose = true;
            }
            if (server == null) server = StubServer.Start();
            if (verbose) Player.LogListener = line => Console.WriteLine("log: " + line);
            Boot.Start(server);
            Player.Wait(1);
            Console.WriteLine("server: " + server);
            Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
            string line;
            while (!Player.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit") break;
                string result = Commands.Run(line);
                if (result.Length > 0) Console.WriteLine(result);
            }
            return 0;
        }
    }
}
