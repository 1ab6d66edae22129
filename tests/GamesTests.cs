/*
 * End-to-end tests for the games screen and its four puzzle games, driven through the host's text
 * commands and checked against the host's screen dump, live components and the stub server's
 * record of the child. Each test builds its run with Games, which saves a remembered log-in,
 * boots, chooses the child and opens the games screen; Play then opens a level pop-up and starts a
 * level. Active walks the scene in the order the host's commands find objects, so a "NAME[N]"
 * index built by Nth points at the object the next command will act on. Stars and Played read the
 * results the game sent to the stub server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Every test here changes process-wide statics, the GAME_DATA_DIR variable and the open
    /// scenes, so the suite relies on the assembly-wide switch that turns off parallel test runs.
    /// </summary>
    public class GamesTests
    {
        /// <summary>The game started with Noa's parent's saved log-in, Noa chosen, on the games screen.</summary>
        internal static GameRun Games(Action<StubServer.Child> seed = null)
        {
            // A new run makes a fresh data folder, puts the game's statics back and starts a stub
            // server, so the child record exists before it is seeded.
            var run = new GameRun();
            // Seeding writes straight into this run's stub server record before boot, so the game
            // reads the seeded values when it loads; a null seed leaves the record as the server
            // starts it.
            seed?.Invoke(Noa(run));
            // These statics are written to the data folder before Start, so the booting game finds
            // a remembered log-in on disk rather than the screens that ask for one.
            UserData.rememberMe = 1;
            UserData.email = "parent@example.com";
            UserData.pass = "secret1";
            UserData.Instance.SaveUserOnDrive();
            // The waits are game seconds run by the host; they give boot, the child switch and the
            // scene change time to finish before the next click looks for its target.
            run.Start(10);
            run.Do("click SwitchChildButton");
            run.Do("wait 6");
            run.Do("click GamesScene");
            run.Do("wait 2");
            return run;
        }

        /// <summary>Opens a game's level pop-up, picks a level (the highlighted one when 0) and starts it.</summary>
        internal static void Play(GameRun run, string game, int level = 0)
        {
            run.Do("click " + game);
            run.Do("wait 2");
            // "level(Clone)[N]" is the N-th active level button in tree order, so levels are
            // 1-based here; with 0 no button is clicked and StartLevel starts the level the pop-up
            // already highlights.
            if (level > 0) run.Do("click level(Clone)[" + level + "]");
            run.Do("click StartLevel");
            // Three game seconds let the game's own scene load before the caller checks it.
            run.Do("wait 3");
        }

        /// <summary>The active objects, depth-first, as the host's commands find them.</summary>
        static IEnumerable<Transform> Active()
        {
            // Roots are reversed as they fill the stack so the first root is popped first;
            // children are pushed last to first for the same reason, giving a pre-order walk in
            // sibling order.
            var stack = new Stack<Transform>(Player.Roots().Reverse().Select(g => g.transform));
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                // An inactive object's children are never pushed, so its whole subtree is skipped;
                // every object yielded therefore has only active ancestors.
                if (!t.gameObject.activeSelf) continue;
                yield return t;
                for (int i = t.childCount - 1; i >= 0; i--) stack.Push(t.GetChild(i));
            }
        }

        /// <summary>"NAME[N]": the copy of that name that shows the text (or passes the test).</summary>
        static string Nth(string name, string text) => Nth(name, t => t.GetComponentsInChildren<Text>().Any(x => x.text == text));

        /// <summary>
        /// Builds a 1-based "NAME[N]" from the first matching object among active objects of that
        /// name; for three mathBlock(Clone) where the second shows the token, FindIndex gives 1 and
        /// the result is "mathBlock(Clone)[2]". With no match FindIndex gives -1 and the result is
        /// "NAME[0]".
        /// </summary>
        static string Nth(string name, Func<Transform, bool> which)
        {
            var all = Active().Where(t => t.name == name).ToList();
            return name + "[" + (all.FindIndex(t => which(t)) + 1) + "]";
        }

        /// <summary>Drags the block showing each token into the slot of the same place (1-based).</summary>
        static void Place(GameRun run, string block, string slot, params (string token, int place)[] moves)
        {
            // The block index is computed afresh before each drag, so every move sees the tree as
            // the previous drop left it; slot indices are passed through unchanged.
            foreach (var (token, place) in moves) run.Do("drag " + Nth(block, token) + " " + slot + "[" + place + "]");
        }

        /// <summary>
        /// The host's text dump of what is shown, one line per item as path [Component] "text",
        /// which is what the Contains checks match.
        /// </summary>
        static string Screen => Player.Show();

        /// <summary>The server's record of the child who plays.</summary>
        internal static StubServer.Child Noa(GameRun run) => StubServer.Get(run.Server).Accounts.SelectMany(a => a.children).First(c => c.name == "Noa");

        /// <summary>
        /// Returns -1 when the server holds no stars for the level, which tells an unsent result
        /// apart from a sent score of zero.
        /// </summary>
        static int Stars(GameRun run, string level) => Noa(run).levelStars.TryGetValue(level, out int s) ? s : -1;

        /// <summary>
        /// Entries are string maps; only one whose type is "game" for this game counts, so other
        /// entry types for the same game do not pass.
        /// </summary>
        static bool Played(GameRun run, string game) => Noa(run).gamesPlayed.Any(f => f["game"] == game && f["type"] == "game");

        /// <summary>
        /// Looked up anew on every read, so it always reflects the level buttons of the pop-up open
        /// at that moment.
        /// </summary>
        static LevelButton[] Levels => UnityEngine.Object.FindObjectsOfType<LevelButton>();

        [Fact]
        public void GamesScreenListsLevelsWithStarsLocksAndStartsTheChosenLevel()
        {
            // Two stars seeded on level 1 should show it completed with one star hole, and make
            // level 2 the highlighted next level.
            using var run = Games(noa => noa.levelStars["math-puzzle/1"] = 2);
            run.Do("click math-puzzle");
            Assert.Contains("gameTitle [Text] \"Math Puzzle\"", Screen);
            var levels = Levels;
            Assert.Equal(4, levels.Length);
            // Level 1 has two of its three stars; level 4 is locked; level 2, the next, is chosen.
            Assert.Equal(new[] { false, false, true }, levels[0].starsHole.Select(s => s.activeSelf));
            Assert.True(levels[0].completedLevel.activeSelf);
            // A locked level shows its lock and hides its number.
            Assert.True(levels[3].closedLevel.activeSelf && !levels[3].levelNumber.gameObject.activeSelf);
            Assert.True(levels[1].selectedLevel.activeSelf);

            // The fourth, locked level opens the subscribe pop-up rather than a game, and the
            // static task_id must then hold 2.
            run.Do("click level(Clone)[4]");
            Assert.Contains("Close_SubscribePopUp [Button]", Screen);
            Assert.Equal(2, GameSceneLogic.task_id);

            run.Do("click Close_SubscribePopUp");
            // After the pop-up closes, level 3 can be started even though level 2 is the
            // highlighted one; its multiplication hint shows that level 3's task loaded.
            run.Do("click level(Clone)[3]");
            run.Do("click StartLevel");
            run.Do("wait 3");
            Assert.Equal("MathPuzzle", run.Scene);
            Assert.Contains("hintText [Text] \"Three times four is twelve\"", Screen);
            // Fails with every exception the host caught, one per line, so a test can pass its
            // asserts yet still fail here.
            run.AssertClean();
        }

        [Fact]
        public void WithTheServerDownTheCachedLevelsShowAndAConnectionCheckedGameStaysShut()
        {
            // All three stars are seeded, so the offline pop-up must show no star holes at all on
            // level 1.
            using var run = Games(noa => noa.levelStars["math-puzzle/1"] = 3);
            // Opening math-puzzle while the server is up is what stores its levels; only then is
            // the server stopped.
            run.Do("click math-puzzle");
            run.Do("click CloseGamePopUp");
            StubServer.Stop(run.Server);
            run.Do("click math-puzzle");
            Assert.Equal(4, Levels.Length);
            Assert.Equal(new[] { false, false, false }, Levels[0].starsHole.Select(s => s.activeSelf));

            // A game never opened before has no saved levels: its pop-up opens empty.
            run.Do("click CloseGamePopUp");
            // block-light was never opened online, so offline it has no stored levels to show.
            run.Do("click block-light");
            Assert.Empty(Levels);

            run.Do("click CloseGamePopUp");
            // word-puzzle is expected to need the server: offline its pop-up stays shut and the
            // no-internet alert opens instead.
            run.Do("click word-puzzle");
            Assert.False(UnityEngine.Object.FindObjectOfType<GameSceneLogic>().gamePopUp.activeSelf);
            Assert.True(AlertsSingleton._instance.noInternet_PopUp.activeSelf);
            run.AssertClean();
        }

        [Fact]
        public void MathPuzzleIsSolvedByDraggingBlocksAndSendsItsStars()
        {
            using var run = Games();
            // Level 0 starts the highlighted level, which on a fresh child is level 1, as the
            // stars checked below show.
            Play(run, "math-puzzle");
            // 2 + 3 = 5, its first number already placed.
            Assert.Contains("gridElement(Clone)/valueText [Text] \"2\"", Screen);
            // Slot 1 already holds 2, so the moves fill places 2 to 5; the second equation below
            // fills all five.
            Place(run, "mathBlock(Clone)", "gridElement(Clone)", ("+", 2), ("3", 3), ("=", 4), ("5", 5));
            run.Do("wait 2");
            Place(run, "mathBlock(Clone)", "gridElement(Clone)", ("4", 1), ("+", 2), ("4", 3), ("=", 4), ("8", 5));
            run.Do("wait 2");
            // 8 + 4 = 12 is also right as 4 + 8 = 12.
            Place(run, "mathBlock(Clone)", "gridElement(Clone)", ("4", 1), ("+", 2), ("8", 3), ("=", 4), ("12", 5));
            run.Do("wait 2");

            // Three stars for three equations solved, each sent to the server under
            // "math-puzzle/1".
            Assert.Equal(3, Stars(run, "math-puzzle/1"));
            Assert.True(Played(run, "math-puzzle"));
            // Back on the games screen the finished level must show as completed and level 2 as
            // the next.
            run.Do("click ChangeScene");
            run.Do("wait 2");
            Assert.Equal("GamesScene", run.Scene);
            Assert.True(Levels[0].completedLevel.activeSelf && Levels[1].selectedLevel.activeSelf);
            run.AssertClean();
        }

        [Fact]
        public void MathPuzzleAcceptsTheOtherRightArrangementsOfMinusTimesAndDivide()
        {
            using var run = Games();
            // Level 3 starts on multiplication, then division.
            Play(run, "math-puzzle", 3);
            // 3 * 4 = 12 is also right as 4 * 3 = 12.
            Place(run, "mathBlock(Clone)", "gridElement(Clone)", ("4", 1), ("*", 2), ("3", 3), ("=", 4), ("12", 5));
            run.Do("wait 2");
            // 12 / 3 = 4 is also right as 12 / 4 = 3, but not with the result first.
            Place(run, "mathBlock(Clone)", "gridElement(Clone)", ("4", 1));
            // A rejected drop leaves that value in no slot at all.
            Assert.DoesNotContain("gridElement(Clone)/valueText [Text] \"4\"", Screen);
            // Drop order does not matter: the result goes into place 5 before the operator is
            // placed in place 2.
            Place(run, "mathBlock(Clone)", "gridElement(Clone)", ("12", 1), ("4", 3), ("3", 5), ("/", 2), ("=", 4));
            run.Do("wait 2");
            // Only some stars are required here, since this run includes a rejected drop.
            Assert.True(Stars(run, "math-puzzle/3") > 0);

            run.Do("click ChangeScene");
            run.Do("wait 2");
            // Level 2 holds subtraction, checked the same way.
            Play(run, "math-puzzle", 2);
            // 5 - 2 = 3 is also right as 5 - 3 = 2; 3 - 2 = 5 is not.
            Place(run, "mathBlock(Clone)", "gridElement(Clone)", ("3", 1));
            Assert.DoesNotContain("gridElement(Clone)/valueText [Text] \"3\"", Screen);
            // With 5 first and 3 second, 2 is accepted as the result in place 5.
            Place(run, "mathBlock(Clone)", "gridElement(Clone)", ("5", 1), ("3", 3), ("2", 5));
            Assert.Contains("gridElement(Clone)/valueText [Text] \"2\"", Screen);
            run.AssertClean();
        }

        [Fact]
        public void AWrongMathDropReturnsTheBlockAndReadiesTheHint()
        {
            using var run = Games();
            Play(run, "math-puzzle");
            // The 5 block is captured before it moves so its position can be compared once the
            // drop is rejected.
            var five = Active().First(t => t.name == "mathBlock(Clone)" && t.GetComponentInChildren<Text>().text == "5");
            Vector3 home = five.localPosition;
            // A hint asked before any mistake leaves the + slot empty; after a wrong drop the same
            // click fills it.
            run.Do("click ShowHint");
            Assert.DoesNotContain("gridElement(Clone)/valueText [Text] \"+\"", Screen);
            Place(run, "mathBlock(Clone)", "gridElement(Clone)", ("5", 2));
            // The rejected block stays active and is back within one unit of its starting local
            // position.
            Assert.True(five.gameObject.activeSelf && Vector3.Distance(home, five.localPosition) < 1);
            Assert.DoesNotContain("gridElement(Clone)/valueText [Text] \"5\"", Screen);
            run.Do("click ShowHint");
            Assert.Contains("gridElement(Clone)/valueText [Text] \"+\"", Screen);
            run.AssertClean();
        }

        [Fact]
        public void WordsPuzzleIsSpelledByDraggingLettersWithAHintAndSendsItsStars()
        {
            using var run = Games();
            Play(run, "word-puzzle");
            // The hint shows the target word, and only places 2 and 3 are dragged, so place 1 is
            // filled when the word appears.
            Assert.Contains("hintText [Text] \"cat\"", Screen);
            Place(run, "wordBlock(Clone)", "wordGridElement(Clone)", ("a", 2), ("t", 3));
            run.Do("wait 2");
            // A wrong letter goes back and readies the hint, which shows the first empty slot's letter.
            Place(run, "wordBlock(Clone)", "wordGridElement(Clone)", ("g", 2));
            Assert.DoesNotContain("wordGridElement(Clone)/valueText [Text] \"o\"", Screen);
            run.Do("click ShowHint");
            Assert.Contains("wordGridElement(Clone)/valueText [Text] \"o\"", Screen);
            Place(run, "wordBlock(Clone)", "wordGridElement(Clone)", ("o", 2), ("g", 3));
            run.Do("wait 2");
            // For the third word only places 2 and 4 are dragged; the rest are filled already.
            Place(run, "wordBlock(Clone)", "wordGridElement(Clone)", ("i", 2), ("h", 4));
            run.Do("wait 2");

            Assert.Equal(3, Stars(run, "word-puzzle/1"));
            Assert.True(Played(run, "word-puzzle"));
            // The second progress ball, for the word where the hint was used, shows its clue
            // image.
            Assert.True(UnityEngine.Object.FindObjectOfType<ProgressBar>().transform.GetChild(1).GetComponent<TaskBall>().clueImage.activeSelf);
            run.AssertClean();
        }

        [Fact]
        public void FallingBallsAreAnsweredByDraggingDigitsAndSendTheirStars()
        {
            using var run = Games();
            Play(run, "falling-balls");
            // flask1 holds 1 and flask3 holds 2, so the first answer is 3; the next two tasks both
            // want 4.
            Assert.Contains("flask1/fallingBall(Clone)/ballText [Text] \"1\"", Screen);
            Assert.Contains("flask3/fallingBall(Clone)/ballText [Text] \"2\"", Screen);
            foreach (string answer in new[] { "3", "4", "4" })
            {
                // The digit is dragged from the object named "number" plus that digit onto the
                // answer slot, with a game second between answers.
                run.Do("drag number" + answer + " solutionNumber(Clone)");
                run.Do("wait 1");
            }
            Assert.Equal(3, Stars(run, "falling-balls/1"));
            Assert.True(Played(run, "falling-balls"));
            run.AssertClean();
        }

        [Fact]
        public void AWrongFallingBallsAnswerEmptiesTheSlotsAndOpensTheClue()
        {
            using var run = Games();
            Play(run, "falling-balls", 2);
            // UseClue before any mistake puts nothing in the slot.
            run.Do("click UseClue");
            Assert.DoesNotContain("dragableNumber(Clone)", Screen);
            // 5 - 1 = 4, answered 5: the slot empties, and the clue fills it half-visible.
            run.Do("drag number5 solutionNumber(Clone)");
            Assert.DoesNotContain("dragableNumber(Clone)", Screen);
            run.Do("click UseClue");
            var clue = UnityEngine.Object.FindObjectOfType<FallingBalls.DragableNumber>();
            // The clue is a dragable number showing the right answer at half alpha.
            Assert.Equal(("4", 0.5f), (clue.numberText.text, clue.numberText.color.a));
            run.Do("drag number4 solutionNumber(Clone)");
            run.Do("wait 1");
            // After the right answer, flask1's ball shows 4 and exactly one answer slot exists.
            Assert.Contains("flask1/fallingBall(Clone)/ballText [Text] \"4\"", Screen);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<FallingBalls.SolutionNumber>());
            run.AssertClean();
        }

        [Fact]
        public void DinoCountingCountsTheBlocksPicksTheCardAndSendsItsStars()
        {
            using var run = Games();
            Play(run, "math-count");
            // The first task has 3 blocks and the second 5; each block is clicked once, and a
            // block's value_text must show the total before the card with that number is clicked.
            foreach (int count in new[] { 3, 5 })
            {
                for (int i = 1; i <= count; i++) run.Do("click block(Clone)[" + i + "]");
                Assert.Contains("block(Clone)/value_text [Text] \"" + count + "\"", Screen);
                run.Do("click " + Nth("card(Clone)", count.ToString()));
                run.Do("wait 2");
            }
            Assert.Equal(3, Stars(run, "math-count/1"));
            Assert.True(Played(run, "math-count"));
            run.AssertClean();
        }

        [Fact]
        public void AWrongDinoCardCostsAnAttemptAndTheHintHopsTheRightCard()
        {
            using var run = Games();
            Play(run, "math-count");
            run.Do("click " + Nth("card(Clone)", "1"));
            // The first task's three blocks are still in play after a wrong card.
            Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<ValueBlock>().Length);
            var right = Active().First(t => t.name == "card(Clone)" && t.GetComponentInChildren<Text>().text == "3");
            // Player.Click and Player.Wait are called directly so the right card can be caught
            // mid-hop after 0.2 game seconds: above 50, then back at 0 to one decimal place two
            // seconds later.
            Player.Click("ShowHint");
            Player.Wait(0.2f);
            Assert.True(right.localPosition.y > 50);
            run.Do("wait 2");
            Assert.Equal(0, right.localPosition.y, 1);
            run.Do("click " + Nth("card(Clone)", "3"));
            // The first progress ball, for the task where the hint was used, shows its clue image.
            Assert.True(UnityEngine.Object.FindObjectOfType<ProgressBar>().transform.GetChild(0).GetComponent<TaskBall>().clueImage.activeSelf);
            run.AssertClean();
        }

        /// <summary>Drags the first container of that value, not yet on the calculator, onto it.</summary>
        static void Drop(GameRun run, int value) =>
            run.Do("drag " + Nth("container(Clone)", t => t.GetComponent<BlockContainer>().myValue == value && t.parent.name != "Calculator") + " Calculator");

        [Fact]
        public void BlockLightContainersDroppedOnTheCalculatorMakeEachSum()
        {
            using var run = Games();
            Play(run, "block-light");
            // Each tuple is the two values dropped and the equation expected next; for the last
            // pair no equation is checked, and the win text must show instead.
            foreach (var (a, b, next) in new[] { (1, 1, "2 +  ? =5"), (2, 3, "4 +  ? =5"), (4, 1, null) })
            {
                // Drop skips containers already on the Calculator, so the two drops of 1 take two
                // different containers.
                Drop(run, a);
                Drop(run, b);
                run.Do("wait 1");
                if (next != null) Assert.Contains("equationText [Text] \"" + next + "\"", Screen);
            }
            Assert.Contains("winCanvas [Text] \"Well done!\"", Screen);
            run.AssertClean();
        }

        [Fact]
        public void AWrongBlockLightSumSendsTheLastContainerBack()
        {
            using var run = Games();
            Play(run, "block-light", 2);
            // This level asks 5 + ? = 9, so after a 4 only a 5 brings the sum to 9.
            Assert.Contains("equationText [Text] \"5 +  ? =9\"", Screen);
            Drop(run, 4);
            // Any loose container whose value is not 5 cannot bring 4 up to 9, so this one must be
            // rejected.
            var wrong = Active().First(t => t.name == "container(Clone)" && t.parent.name != "Calculator" && t.GetComponent<BlockContainer>().myValue != 5);
            Vector3 home = wrong.localPosition;
            // Nth with an identity test gives the index of exactly that container.
            run.Do("drag " + Nth("container(Clone)", t => t == wrong) + " Calculator");
            run.Do("wait 1");
            // A rejected container goes back under Canvas, near its starting position.
            Assert.Equal("Canvas", wrong.parent.name);
            Assert.True(Vector3.Distance(home, wrong.localPosition) < 1);
            // The calculator's sam keeps only accepted drops: 4 after the rejected one, then 4 + 5
            // = 9 solves it.
            Assert.Equal(4, UnityEngine.Object.FindObjectOfType<Calculator>().sam);
            Drop(run, 5);
            run.Do("wait 1");
            Assert.Contains("equationText [Text] \"3 +  ? =6\"", Screen);
            run.AssertClean();
        }
    }
}
