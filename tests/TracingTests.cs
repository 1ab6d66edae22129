/*
 * Tests the tracing games for letters, numbers and shapes. Each test opens a level through the
 * games screen and traces each figure with touch commands built from the curves in the
 * ConfigLetters data. It then checks the next figure, the stars and the game record on the stub
 * server. Strokes samples each segment's cubic Bezier pieces into points. Trace sends those
 * strokes one at a time, with a wait after each. AssertFinished checks the end state once the last
 * figure is traced.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TracingTests
    {
        /// <summary>The start with parent@example.com's saved log-in, then the game's level started from the games screen.</summary>
        internal static GameRun OpenGame(string game, int level, Action<StubServer.Child> seed = null)
        {
            var run = GamesTests.Games(seed);
            GamesTests.Play(run, game, level);
            return run;
        }

        /// <summary>
        /// Parsed once for the class, then read by every Strokes call.
        /// </summary>
        static readonly JArray letters = (JArray)JObject.Parse(Resources.Load<TextAsset>("ConfigLetters").text)["letters"];

        /// <summary>One touch command per stroke of the letter, along its curve (as the data file gives it), moved by dx.</summary>
        static List<string> Strokes(string id, float dx = 0f)
        {
            var strokes = new List<string>();
            // First throws when no entry has this ID, so a wrong id fails the test at once.
            foreach (JObject segment in letters.First(l => (string)l["ID"] == id)["segments"])
            {
                // dx shifts only x, which lets a digit of a two-digit number be traced on its own
                // side, for example -3.4 for the first digit.
                var c = segment["controls"].Select(p => new Vector3((float)p["x"] + dx, (float)p["y"], 0f)).ToList();
                var points = new List<Vector3> { c[0] };
                // Neighbouring pieces share an end control: piece j uses c[3j] to c[3j+3], so 7
                // controls give 2 pieces, and the integer division drops any spare controls.
                for (int j = 0; j < c.Count / 3; j++)
                {
                    // i runs from 4 to 48 in steps of 4, giving 12 inner points per piece at t
                    // from 0.08 to 0.96; the ends are added once, outside the loops.
                    for (int i = 4; i < 50; i += 4)
                    {
                        points.Add(MathUtils.CalculateCubicBezierPoint(i / 50f, c[j * 3], c[j * 3 + 1], c[j * 3 + 2], c[j * 3 + 3]));
                    }
                }
                points.Add(c[c.Count - 1]);
                strokes.Add("touch " + string.Join(" ", points.Select(p => F(p.x) + " " + F(p.y))));
            }
            return strokes;
        }

        /// <summary>
        /// Invariant culture keeps the decimal point whatever the machine's locale; at most three
        /// decimals, so 1.23456 becomes 1.235.
        /// </summary>
        static string F(float v) => v.ToString("0.###", CultureInfo.InvariantCulture);

        /// <summary>Traces every stroke, waiting out the avatar's run along each.</summary>
        internal static void Trace(GameRun run, string id, float dx = 0f)
        {
            foreach (string stroke in Strokes(id, dx))
            {
                run.Do(stroke);
                // The wait lets the avatar finish its run along the stroke before the next one
                // starts.
                run.Do("wait 10");
            }
        }

        /// <summary>After the last question: the level's three stars and the played game on the server, and no error.</summary>
        internal static void AssertFinished(GameRun run, string game)
        {
            run.Do("wait 3");
            var noa = GamesTests.Noa(run);
            // Only level 1's stars are checked, under the game name plus /1.
            Assert.Equal(3, noa.levelStars[game + "/1"]);
            Assert.Contains(noa.gamesPlayed, g => g["game"] == game && g["type"] == "game");
            run.AssertClean();
        }

        [Fact]
        public void TracingEveryLetterOfALevelSendsItsStars()
        {
            using var run = OpenGame("abc-trace", 1);
            Assert.Contains("[TextMesh] \"a\"", run.Do("show"));
            Assert.Contains("\"apple\"", run.Do("show"));
            Trace(run, "a");
            Assert.Contains("\"ball\"", run.Do("show"));
            Trace(run, "b");
            Trace(run, "c");
            AssertFinished(run, "abc-trace");
        }

        [Fact]
        public void TracingEveryNumberOfALevelSendsItsStars()
        {
            using var run = OpenGame("123-trace", 1);
            Assert.Contains("[TextMesh] \"1\"", run.Do("show"));
            Trace(run, "1");
            Assert.Contains("[TextMesh] \"2\"", run.Do("show"));
            Trace(run, "2");
            Trace(run, "3");
            AssertFinished(run, "123-trace");
        }

        [Fact]
        public void TwoDigitNumbersAreTracedFirstDigitThenSecond()
        {
            // The seed gives the child one star on level 3 before the games screen opens.
            using var run = OpenGame("123-trace", 3, noa => noa.levelStars["123-trace/3"] = 1);
            Trace(run, "1", -3.4f);
            Assert.Contains("[TextMesh] \"0\" at 3.4", run.Do("show"));
            Trace(run, "0", 3.4f);
            Assert.Contains("[TextMesh] \"1\" at 3.4", run.Do("show"));
            run.AssertClean();
        }

        [Fact]
        public void TracingEveryShapeOfALevelSendsItsStars()
        {
            using var run = OpenGame("shape", 1);
            Trace(run, "circle");
            Trace(run, "ellipse");
            AssertFinished(run, "shape");
        }

        [Fact]
        public void AStrokeOffThePathFailsAndRestartsAndItsBallGetsTheClueMark()
        {
            using var run = OpenGame("abc-trace", 1);
            run.Do("click ShowHint");
            Assert.Null(Player.FindActive("hint"));
            // Keeps touch plus the first three x y pairs of the letter's first stroke, then ends
            // at 7 4, off the path.
            run.Do(string.Join(" ", Strokes("a")[0].Split(' ').Take(7)) + " 7 4");
            run.Do("click ShowHint");
            Assert.NotNull(Player.FindActive("hint"));
            run.Do("click HideHint");
            Trace(run, "a");
            Assert.Contains("\"ball\"", run.Do("show"));
            // After that failed stroke, the first progress ball shows the clue mark instead of a
            // star.
            var first = ProgressBar._instance.transform.GetChild(0).GetComponent<TaskBall>();
            Assert.True(first.clueImage.activeSelf);
            Assert.False(first.starImage.activeSelf);
            run.AssertClean();
        }
    }
}
