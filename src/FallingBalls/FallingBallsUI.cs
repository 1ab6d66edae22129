using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace FallingBalls
{
    public class FallingBallsUI : MonoBehaviour
    {
        /*
        graphics of the scene - Flasks, monster with hand, balls, Logic Component is also here
        */
        public FallingBlocksLogic logicScript; // the master which contains all the logic and data
        public Animator taskStarAnimator; // as we win the tasks we receive stars.
        public GameObject fallingBallPrefab;  // instatiate them over time and connect with various scripts.
        public Transform flask1, flask2, flask3; // balls and dragable blocks are parented to them. have certain amount of space.
        public RectTransform monsterHand; // monster hand animation - lever is used with it - monster is not used - DOTween is driving the monster down-up thing.
        public RectTransform leverArm;
        public Transform solutionBlock; // solution Block
        public GameObject solutionNumberPrefab; // not used
        public Animator finalAnimator; // the kitty comics with Emma

        /// <summary>
        /// The scene also runs without a shared loading screen, so the call is skipped when none
        /// exists.
        /// </summary>
        public void CloseLoadingWindow()
        {
            if (GenericLoading._instance)
            {
                GenericLoading._instance.HideLoadingInTime(1);
            }
        }

        public void ReceiveStar()
        {
        }

        /// <summary>
        /// Each wrong answer costs one star; needs ProgressBar._instance present.
        /// </summary>
        public void WrongAnswer()
        {
            ProgressBar._instance.LoseStar();
        }

        public float monsterAnimTime = .5f; // time it takes for the and to go up
        // after certain amount of time, we go up if we dont drag correctly, the ball will be left on its own, time to beat and adjust the code accordingly.
        public void MonsterAnimation()
        {
            // The inserts at 0 run alongside the first append. With 0.5, the hand reaches 100
            // degrees and the lever 35 at 0.25 s, then 147 and 13 at 0.5 s.
            Sequence s = DOTween.Sequence();
            s.Append(monsterHand.DOLocalRotate(new Vector3(0, 0, 100), monsterAnimTime / 2));
            s.Insert(0, leverArm.DOLocalRotate(new Vector3(0, 0, 35), monsterAnimTime / 2));
            s.Insert(monsterAnimTime / 2, monsterHand.DOLocalRotate(new Vector3(0, 0, 147), monsterAnimTime / 2));
            s.Insert(monsterAnimTime / 2, leverArm.DOLocalRotate(new Vector3(0, 0, 13), monsterAnimTime / 2));
        }

        /// <summary>
        /// Spawns one ball per space-separated chunk, in flask order; mEx.colors needs an entry for
        /// every chunk.
        /// </summary>
        public void SpawnFallingBalls(MathExample mEx, int exampleNo)
        {
            string[] chunks = mEx.example.Split(' '); //with split we get each number
            int counter = 0; // flasks are one after another - 1st, 2nd, 3rd - only 3 is allowed
            foreach (string number in chunks)
            {
                // An empty chunk, e.g. from two spaces in a row, ends the loop, so later chunks
                // are not spawned.
                if (number.Length == 0) // safety measure , dont want the app to crush.
                {
                    break;
                }
                // Example 0 starts at 500, example 1 at 750, example 2 at 1000, so later examples
                // wait higher above the flasks.
                float spawnHeight = 500 + exampleNo * 250; // every example is close together - vertically
                GameObject fallingBall = Instantiate(fallingBallPrefab, Vector3.zero, Quaternion.identity);
                if (exampleNo == 0)
                {
                    fallingBall.layer = 8; // first time player sees the scene, we want the it to highlight to make the scene self-explanatory.
                }

                if (counter == 0)
                {
                    fallingBall.transform.SetParent(flask1); // bloicks are falling through this flask
                    fallingBall.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, -10);
                }
                else if (counter == 1)
                {
                    fallingBall.transform.SetParent(flask2);  // bloicks are falling through this flask
                    fallingBall.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, -10);
                }
                else if (counter == 2)
                {
                    fallingBall.transform.SetParent(flask3);  // bloicks are falling through this flask
                    // The third flask takes the opposite tilt, +10 degrees instead of -10.
                    fallingBall.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 10);
                }
                // Scale and position are set after parenting, so they are local to the flask.
                fallingBall.GetComponent<RectTransform>().localScale = Vector3.one;
                fallingBall.GetComponent<RectTransform>().localPosition = new Vector3(0, spawnHeight, 0);
                fallingBall.GetComponent<FallingBall>().SetBallType(number, mEx.colors[counter]);
                fallingBall.GetComponent<FallingBall>().SetExNo(exampleNo);
                logicScript.allBalls.Add(fallingBall.GetComponent<FallingBall>()); // keeps the reference in the logic
                counter++; // increment to the next flask.
            }
        }

        public void ShowFinal()  // do after everything is completed - show kitty comics
        {
            finalAnimator.SetTrigger("final");
        }

        /// <summary>
        /// From the world map the task is reported finished; otherwise the game returns to
        /// GamesScene.
        /// </summary>
        public void GoMenu() // after kitty animation is over - any key is set to return.
        {
            // if clicked from world map
            if (StationTask._instance)
            {
                // TaskScoreLogic._instance must exist whenever a StationTask is present.
                StationTask._instance.TaskFinished(0f,
                    TaskScoreLogic._instance.GetTimeOfComplection());
                // Returning here keeps the GamesScene load below from also running.
                return;
            }

            //if clicked from mini games
            GameSceneLogic.previous_game_name = "FallingBalls"; // could be used in games scene for highlighting previous scene
            if (GenericLoading._instance)
            {
                // The fade colour is 100, 234, 130 on a 0-255 scale, divided by 255 into Unity's
                // 0-1 range.
                GenericLoading._instance.FadeAndLoad(null, new Color(100f / 255f, 234f / 255f, 130f / 255f), "GamesScene");
            }
            else
            {
                // Without a loading screen the scene loads directly, with no fade.
                UnityEngine.SceneManagement.SceneManager.LoadScene("GamesScene");
            }
        }
    }
}
