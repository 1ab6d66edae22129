/*
 * Reads the command line, starts the game against the given server or a local one, then feeds
 * console lines to Commands.Run until input ends, quit is typed or the player asks to quit.
 */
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
            string language = null;
            for (int i = 0; i < args.Length; i++)
            {
                // A flag with no value after it is ignored, and unknown arguments are skipped.
                if (args[i] == "--server" && i + 1 < args.Length) server = args[++i];
                else if (args[i] == "--verbose") verbose = true;
                else if (args[i] == "--language" && i + 1 < args.Length) language = args[++i];
            }
            if (server == null) server = StubServer.Start();
            if (verbose) Player.LogListener = line => Console.WriteLine("log: " + line);
            Boot.Start(server, language == null ? null : Boot.Languages(language));
            // One second of frames lets IntroScene start before the server and the active scene
            // are printed.
            Player.Wait(1);
            Console.WriteLine("server: " + server);
            Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
            string line;
            while (!Player.QuitRequested && (line = Console.ReadLine()) != null)
            {
                string result = Commands.Run(line);
                if (result.Length > 0) Console.WriteLine(result);
                // The check runs after Run, so quit still gets its background frames before the
                // loop ends.
                if (line.Trim().ToLowerInvariant() == "quit") break;
            }
            return 0;
        }
    }
}
