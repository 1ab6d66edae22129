/*
 * Turns a typed line into arguments and drives the running player through Player, then reports
 * what the command caused. Run records the active scene name and the sizes of Player.Exceptions
 * and Player.OpenedUrls before acting, lets frames pass with Player.Wait, and afterwards lists a
 * changed scene plus only the exceptions and opened URLs added since that record. Split keeps
 * double-quoted text together so one argument can hold spaces. Show and any usage or
 * unknown-command reply return straight away and skip that report.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>The host's typed commands: show, click, type, drag, touch, wait, pause, quit.</summary>
    public static class Commands
    {
        /// <summary>Runs one command line and returns what changed (or the screen, for show).</summary>
        public static string Run(string line)
        {
            // A blank or whitespace-only line gives no arguments, so it returns an empty result
            // without touching the player.
            var args = Split(line);
            if (args.Count == 0) return "";
            string scene = SceneManager.GetActiveScene().name;
            // These counts mark where this command's entries start; the loops at the end skip
            // everything logged before it.
            int errors = Player.Exceptions.Count, urls = Player.OpenedUrls.Count;
            var output = new StringBuilder();
            switch (args[0].ToLowerInvariant())
            {
                case "show":
                    return Player.Show();
                case "click":
                    if (args.Count < 2) return "usage: click NAME";
                    if (!Player.Click(args[1])) output.AppendLine("not found: " + args[1]);
                    // One second of frames lets the click's handlers and any scene load run before
                    // the report is built.
                    Player.Wait(1);
                    break;
                case "type":
                    if (args.Count < 3) return "usage: type NAME TEXT";
                    // Everything after the name is joined with single spaces, so type field a  b
                    // sends "a b"; quote the text to keep runs of spaces.
                    if (!Player.Type(args[1], string.Join(" ", args.Skip(2)))) output.AppendLine("not found: " + args[1]);
                    Player.Wait(1);
                    break;
                case "drag":
                    if (args.Count < 3) return "usage: drag NAME TARGET | drag NAME DX DY";
                    // Four arguments mean an offset, as in drag ball 10 -20; three mean a drop on
                    // the object named by the third.
                    if (args.Count > 3)
                    {
                        // Invariant culture makes "1.5" parse the same on every machine, whatever
                        // its decimal separator.
                        var offset = new Vector2(float.Parse(args[2], CultureInfo.InvariantCulture), float.Parse(args[3], CultureInfo.InvariantCulture));
                        if (!Player.Drag(args[1], offset)) output.AppendLine("not found: " + args[1]);
                    }
                    else if (!Player.Drag(args[1], args[2])) output.AppendLine("not found: " + args[1] + " or " + args[2]);
                    Player.Wait(1);
                    break;
                case "touch":
                    // Coordinates come in X Y pairs, so touch 1 2 3 gives three numbers and is
                    // refused by the odd-count check.
                    var numbers = args.Skip(1).Select(a => float.Parse(a, CultureInfo.InvariantCulture)).ToList();
                    if (numbers.Count < 2 || numbers.Count % 2 != 0) return "usage: touch X Y [X Y ...]";
                    var points = new List<Vector2>();
                    for (int i = 0; i < numbers.Count; i += 2)
                    {
                        // Each pair is a world position, converted to screen pixels through the
                        // main camera when a scene has one; without a camera the pair is used as
                        // it stands.
                        Vector3 world = new Vector3(numbers[i], numbers[i + 1], 0);
                        points.Add(Camera.main != null ? (Vector2)Camera.main.WorldToScreenPoint(world) : (Vector2)world);
                    }
                    Player.Touch(points.ToArray());
                    Player.Wait(1);
                    break;
                case "wait":
                    if (args.Count < 2) return "usage: wait SECONDS";
                    Player.Wait(float.Parse(args[1], CultureInfo.InvariantCulture));
                    break;
                case "pause":
                case "quit":
                    // The app goes to the background, as a phone sends it before closing it, and runs
                    // the frames its scripts start there; pause comes back after that many real seconds.
                    bool quit = args[0].ToLowerInvariant() == "quit";
                    if (!quit && args.Count < 2) return "usage: pause SECONDS";
                    Player.Pause(true);
                    Player.Wait(0.5f);
                    if (quit) break;
                    // The sleep is real time with no frames running, so nothing in the scene
                    // advances during it.
                    System.Threading.Thread.Sleep(TimeSpan.FromSeconds(float.Parse(args[1], CultureInfo.InvariantCulture)));
                    Player.Pause(false);
                    Player.Wait(1);
                    break;
                default:
                    return "unknown command: " + args[0];
            }
            // Only a scene that differs from the one recorded at the start is reported.
            string now = SceneManager.GetActiveScene().name;
            if (now != scene) output.AppendLine("scene: " + now);
            foreach (var e in Player.Exceptions.Skip(errors)) output.AppendLine("exception: " + e.GetType().Name + ": " + e.Message);
            foreach (var u in Player.OpenedUrls.Skip(urls)) output.AppendLine("open url: " + u);
            // Trimming drops the last line break, so a command with nothing to report returns an
            // empty string.
            return output.ToString().TrimEnd();
        }

        /// <summary>
        /// A quote toggles quoting and counts as content, so "" yields an empty argument; type name
        /// "a  b" splits into type, name and a  b.
        /// </summary>
        static List<string> Split(string line)
        {
            var list = new List<string>();
            var current = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in line.Trim())
            {
                if (c == '"') { quoted = !quoted; any = true; }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    // Only a non-empty token, or one that held quotes, is kept, so repeated spaces
                    // make no empty arguments.
                    if (any) list.Add(current.ToString());
                    current.Clear();
                    any = false;
                }
                else { current.Append(c); any = true; }
            }
            if (any) list.Add(current.ToString());
            return list;
        }
    }
}
