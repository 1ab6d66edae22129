/*
 * Plays the snow-word game at level 1 by reading the text dump of the show command. Spell scrapes
 * each letter bubble's position out of that dump and touches the letters in one command. Filled
 * builds a regex that matches the answer circles in order. Together they check the word order, the
 * hint, the audio, a wrong answer and the final stars.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SnowWordsTests
    {
        /// <summary>A touch through the letter bubbles of the word, at the places show gives them.</summary>
        static void Spell(GameRun run, string word)
        {
            string screen = run.Do("show");
            // Regex.Match takes the first TextMesh with the letter, so a repeated letter gets the
            // same bubble twice, and a missing letter yields an empty group; for sun, three x y
            // pairs follow one touch.
            var points = word.Select(c => Regex.Match(screen, "\\[TextMesh\\] \"" + c + "\" at (\\S+ \\S+)").Groups[1].Value);
            run.Do("touch " + string.Join(" ", points));
        }

        /// <summary>The answer circles showing the word's letters, in order.</summary>
        static string Filled(string word) => string.Join("(.|\\n)*", word.Select(c => "word_text \\[Text\\] \"" + c + "\""));

        [Fact]
        public void SpellingEveryWordSendsTheStars()
        {
            using var run = TracingTests.OpenGame("snow-word", 1);
            Assert.Contains("[Text] \"sun\"", run.Do("show"));
            run.Do("click PlayAudio");
            Assert.True(SoundManager.instance.channel4.isPlaying);
            Spell(run, "sun");
            Assert.Contains("[Text] \"hat\"", run.Do("show"));
            Spell(run, "hat");
            Assert.Matches(Filled("hat"), run.Do("show"));
            // Finishing the level leaves the first word's image cached under the run's data
            // directory.
            Assert.True(File.Exists(Path.Combine(run.DataDir, "CachedImages", "sun.png")));
            TracingTests.AssertFinished(run, "snow-word");
        }

        [Fact]
        public void AWrongWordResetsAndTheHintShowsTheRightLetters()
        {
            using var run = TracingTests.OpenGame("snow-word", 1);
            run.Do("click ShowHint");
            Assert.DoesNotContain("word_text [Text]", run.Do("show"));
            // The letters of sun in the wrong order keep the same word up and leave every circle
            // empty.
            Spell(run, "nus");
            string screen = run.Do("show");
            Assert.Contains("[Text] \"sun\"", screen);
            Assert.DoesNotContain("word_text [Text]", screen);
            run.Do("click ShowHint");
            Assert.Matches(Filled("sun"), run.Do("show"));
            run.Do("click HideHint");
            Spell(run, "sun");
            Assert.Contains("[Text] \"hat\"", run.Do("show"));
            run.AssertClean();
        }
    }
}
