using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class ParentZoneTests
    {
        readonly ITestOutputHelper output;
        public ParentZoneTests(ITestOutputHelper output) { this.output = output; }

        static GameRun Zone(string email = "parent@example.com", string password = "secret1")
        {
            var run = new GameRun();
            File.WriteAllText(Path.Combine(run.DataDir, "PlayerPrefs.json"),
                "{\"rememberMe\":1,\"email\":\"" + email + "\",\"pass\":\"" + password + "\"}");
            run.Start(8);
            System.Console.WriteLine(run.Scene + " " + string.Join("\n", Player.Exceptions));
            Object.FindObjectOfType<StatsCanvas>().SpawnParentZone();
            run.Do("wait 1");
            return run;
        }

        static string Answer(GameRun run)
        {
            var sum = Regex.Match(run.Do("show"), @"hint_text \[Text\] ""(\d+) ([-+*]) (\d+) = \?""");
            int a = int.Parse(sum.Groups[1].Value), b = int.Parse(sum.Groups[3].Value);
            string op = sum.Groups[2].Value;
            return (op == "+" ? a + b : op == "-" ? a - b : a * b).ToString();
        }

        [Fact]
        public void ScratchMail()
        {
            using var run = Zone();
            System.Environment.SetEnvironmentVariable("GAME_HOST_MAP", "smtpout.secureserver.net=" + StubServer.Get(run.Server).SmtpUrl);
            AlertsSingleton._instance.DeleteTheAccount();
            output.WriteLine(run.Do("show"));
            output.WriteLine(run.Do("click SendMail"));
            output.WriteLine(run.Do("show"));
            foreach (var m in StubServer.Get(run.Server).Mails) output.WriteLine(m.from + " -> " + string.Join(",", m.to) + "\n" + m.data);
            output.WriteLine(string.Join("\n", Player.Exceptions));
        }

        [Fact]
        public void Scratch()
        {
            using var run = Zone();
            output.WriteLine(run.Scene);
            output.WriteLine(run.Do("click ShowHide_ParentZone"));
            output.WriteLine(run.Do("show"));
            foreach (char d in Answer(run)) run.Do("click OnUp/" + d);
            output.WriteLine(run.Do("wait 2"));
            output.WriteLine(run.Do("click OpenCurriculumPage"));
            output.WriteLine(run.Do("show"));
            output.WriteLine(run.Do("click OpenHelpPage"));
            output.WriteLine(run.Do("show"));
            output.WriteLine(run.Do("click GoTo"));
            output.WriteLine(run.Do("click OpenConactUsPage"));
            output.WriteLine(run.Do("click helpButton"));
            output.WriteLine(run.Do("click Support"));
            output.WriteLine(run.Do("click FAQ"));
            output.WriteLine(run.Do("show"));
            output.WriteLine(string.Join("\n", Player.Exceptions));
            output.WriteLine(string.Join("\n", Player.Log.TakeLast(30)));
        }
    }
}
