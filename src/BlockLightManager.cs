/*
 * Runs a block-counting addition game. Each round reads an equation string such as "5+4=9", shows
 * "5 +  ? =9", and spawns five block groups at distinct spawn points: one group per operand plus
 * three distractors valued 1 to 4. Questions come from an existing list, a station task, or a
 * server request that falls back to a local cache. GetTask advances indexR, and newLvl later uses
 * it to tell the progress bar which task was finished. A Calculator calls NewLvl through the
 * static S when the placed blocks add up to the answer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Marked Serializable so Unity serialization, including JsonUtility, can read and write it.
/// </summary>
[Serializable]
public class BlockData
{
    public QuestionBlockData[] questions;
    [Serializable]
    public class QuestionBlockData
    {
        public string math;
    }
}
public class BlockLightManager : MonoBehaviour
{
    /// <summary>
    /// CrateCube does not read this field, because its parameter of the same name hides it.
    /// </summary>
    public int namOfCube;
    public Transform PlaceTransform;
    public GameObject cube;
    public GameObject container;
    /// <summary>
    /// Spawn points still free in the current round. CrateCube removes one per block group, so a
    /// round needs at least five entries.
    /// </summary>
    public List<Transform> spownPlaces = new List<Transform>();
    public Transform canvasTransform;
    public int SetNam;
    [Header("Set1")]
    public Color Set1Bg;
    public Color Set1IC;
    [Header("Set2")]
    public Color Set2Bg;
    public Color Set2IC;
    [Header("Set3")]
    public Color Set3Bg;
    public Color Set3IC;
    [Header("Set4")]
    public Color Set4Bg;
    public Color Set4IC;
    public FallingBallsTasks gameData;
    private int firstVariable ;
    private int secondVariable ;
    public int answer;
    public string mathP = "5+4=10";
    public Text equationText; 
    public bool inPlace;
    public Transform cal;
    /// <summary>
    /// Block groups spawned this round; they are destroyed and cleared when the next round starts.
    /// </summary>
    public List<BlockContainer> _blockContainers = new List<BlockContainer>();
    public static BlockLightManager S;
    /// <summary>
    /// Full list of spawn points, copied in Awake and used to refill spownPlaces each round.
    /// </summary>
    public List<Transform> NewSpownPlaces = new List<Transform>();
    /// <summary>
    /// Index of the next question to load. After GetTask it points one past the question on screen.
    /// </summary>
    public int indexR;
    
    void Awake()
    {
        if (S != null)
        {
            Destroy(gameObject);
        }                    
        S = this; 
        // The copy is taken before any round consumes spownPlaces.
        foreach (var Ran in spownPlaces)
        {
            NewSpownPlaces.Add(Ran);
        }
    }


    public void GetTask()
    {
        // For example, "5+4=9" gives ["5","4","9"], so first=5, second=4 and answer=9.
        // RemoveEmptyEntries drops blanks, and maxSize caps the result at three parts.
        var stringSeparators = new string[] { "=", "+" };
        int maxSize = 3;
        // Once every question is used, this shows the win canvas and keeps the previous round's
        // values.
        if (gameData.questions.Length == indexR)
        {
            // game won
            winCanvas.gameObject.SetActive(true);
            return;
        }
        mathP = gameData.questions[indexR];
        string[] example = mathP.Split(stringSeparators, maxSize,
            StringSplitOptions.RemoveEmptyEntries);

        foreach (var VARIABLE in example)
        {
            Debug.Log(VARIABLE);
        }
        // int.Parse throws on non-numeric text, and fewer than three parts makes the indexing
        // throw.
        firstVariable = int.Parse(example[0]);
        secondVariable = int.Parse(example[1]);
        answer = int.Parse(example[2]);
        
        // The second operand is hidden; the player supplies it by placing a block group.
        equationText.text = firstVariable.ToString() + " +  ? =" + answer.ToString();
        indexR++;
    }
    public void NewLvl()
    {
        StartCoroutine(newLvl());
    }

    public IEnumerator newLvl()
    {
        
        // indexR - 1 is the task just solved, because GetTask already advanced indexR when that
        // task was shown.
        ProgressBar._instance.SetCurrentTaskBall(false,false, indexR-1);
        GetTask();
        // Cleared so the placement lookup below cannot pick up a block from the destroyed round.
        g = null;

        foreach (var blockContainer in _blockContainers)
        {
            Destroy(blockContainer.gameObject);
        }
        

        _blockContainers.Clear();
        // Refills every spawn point so CrateCube can take five distinct ones.
        spownPlaces.Clear();
        foreach (var ran in NewSpownPlaces)
        {
            spownPlaces.Add(ran);
        }
        // One group per operand ensures the correct pieces are always on screen.
        CrateCube(firstVariable);
        CrateCube(secondVariable);
        
        
        // Three distractors valued 1 to 4, since the upper bound of Random.Range for ints is
        // exclusive. A value equal to an operand or to the previous distractor is rerolled once,
        // so a repeat can still occur. The index field carries the previous distractor across
        // rounds.
        for (var i = 0; i < 3; i++)
        {
            yield return null;
            int ran = Random.Range(1, 5);
            if (ran == firstVariable || ran == secondVariable || ran == index)
            {
                ran = Random.Range(1, 5);
            }
            index = ran;
            CrateCube(ran);
            yield return null;
        }


        // The short wait comes before the optional placement of the first operand.
        yield return new WaitForSeconds(0.1f);
        
        if (inPlace)
        {
            // With inPlace set, the group holding the first operand moves into cal at its origin,
            // leaving only the missing operand for the player.
            g = _blockContainers.First(t => t.myValue == firstVariable).gameObject;
            if (g != null)
            {
                g.transform.parent = cal;
                g.transform.localPosition = Vector3.zero;
            }
            
        }
    }
    
    /// <summary>
    /// Questions come from the station task when one exists, otherwise from the server. The
    /// spawning below starts one second after the first round is set up.
    /// </summary>
    private IEnumerator Start()
    {
        // An empty question list means the tasks still have to be loaded.
        if (gameData.questions.Length == 0)
        {
            if (StationTask._instance)
            {
                // The station task's JSON replaces gameData, then the first question is read.
                ParseTasks(StationTask._instance.GetTask());
                GetTask();
                if (StatsBar.instance) StatsBar.instance.ShowStatsBar();
            }
            else
            {
                // The download coroutine reads the first question itself once the tasks are
                // parsed.
                AnalyticsSingleton._instance.SendGamePlayed("block-light");
                
                yield return StartCoroutine(IDownloadConfig());
                if (StatsBar.instance) StatsBar.instance.ShowStatsBar();
            }
        }
        else
        {
            // Questions are already present, so old groups are removed and the first question is
            // read directly.
            foreach (var blockContainer in _blockContainers)
            {
                Destroy(blockContainer.gameObject);
            }
            GetTask();
        }
        
        // One-second delay before the first round spawns. The steps below mirror newLvl, with a
        // local index that hides the field for this round.
        yield return new WaitForSeconds(1f);
        CrateCube(firstVariable);

        int index = 1;
        yield return null;
        CrateCube(secondVariable);
        
        
        for (var i = 0; i < 3; i++)
        {
            yield return null;
            int ran = Random.Range(1, 5);
            if (ran == firstVariable || ran == secondVariable || ran == index)
            {
                ran = Random.Range(1, 5);
            }
            index = ran;
            CrateCube(ran);
            yield return null;
        }

         
        yield return new WaitForSeconds(0.1f);
        
        if (inPlace)
        {
            // Unlike newLvl, this reparents the group without resetting its local position.
            g = _blockContainers.First(t => t.myValue == firstVariable).gameObject;
            if (g != null)
            {
                g.transform.parent = cal;
            }
            
        }
        // The progress bar is built once, sized to the number of questions.
        ProgressBar._instance.SpawnTasks(gameData.questions.Length);
    }

    private void ParseTasks(string wwwText)
    {
        if (GenericLoading._instance)
        {
            GenericLoading._instance.ShowLoading(false);
        }

        Debug.Log(wwwText);
        // Replaces the whole task set with the parsed JSON.
        gameData = JsonUtility.FromJson<FallingBallsTasks>(wwwText);
    }

    /// <summary>
    /// Posts a play record whose type is "path" when a station task exists and "game" otherwise. On
    /// an error or empty reply it logs and triggers a connection check.
    /// </summary>
    IEnumerator SendPlayedGame()
    {
		WWWForm form = new WWWForm();
		form.AddField("game", "math-puzzle"); 
		form.AddField("id_child", ChildData.childId);
        if (StationTask._instance)
        {
            form.AddField("type", "path");
        }
        else
        {
            form.AddField("type", "game");
        }
        
        
        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
		headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
		byte[] raw = form.data;
			
         WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.sendGamePlayed, raw, headers);
		 yield return www;
		 if (www.error != null || string.IsNullOrEmpty(www.text))
		 {
			 Debug.Log("[MathPuzzle] www error" + www.error);
			 CheckConnection.instance.CheckInternetConnection();
		 }
		 else
		 {
             Debug.Log("success");
		 }
    }
    
    /// <summary>
    /// Requests this game's questions for the current task_id and child.
    /// </summary>
    private IEnumerator IDownloadConfig()
    {
        WWWForm form = new WWWForm();
        form.AddField("method", "get");
        form.AddField("game", "block-light");
        form.AddField("id", GameSceneLogic.task_id.ToString());
        form.AddField("id_child", ChildData.childId);
        if (UserData.email != null)
        {
            form.AddField("email", UserData.email);
        }
        else
        {
            form.AddField("email", "player@example.com");
        }
        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        byte[] raw = form.data;

        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.gameLevels, raw, headers);
        yield return www;
        Debug.Log(www.text);
        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[block-light] www error" + www.error);
            CheckConnection.instance.CheckInternetConnection();
            // On failure it parses the copy cached under the same key by an earlier success.
            ParseTasks(SingleGameTasksHolder._instance.LoadData("Tasks" + "block-light" + "_" + GameSceneLogic.task_id));
        }
        else
		{
			// The key is "Tasksblock-light_" plus the task id, the same key the fallback load
			// uses.
			SingleGameTasksHolder._instance.SaveData("Tasks" + "block-light"  + "_" + GameSceneLogic.task_id, www.text);
			ParseTasks(www.text);
		}
        yield return null;

        // The first question is read only after parsing, so Start can spawn from it.
        GetTask();

    }

    public void AskForInt()
    {
        SoundManager.instance.PlayClue();
    }
    
    public void StopHint()
    {
        
    }
    [ContextMenu("CrateCube")]

    public void CrateCube(int namOfCube)
    {
        var obj = Instantiate(container, canvasTransform);
        container.transform.localPosition = new Vector3(999,999);
        PlaceTransform = obj.transform;

        var blockContainer = obj.gameObject.GetComponent<BlockContainer>();
        if (blockContainer == null)
        {
            blockContainer = obj.gameObject.AddComponent<BlockContainer>();
        }
        
        blockContainer.SetMyValue(namOfCube);

        // Destroy takes effect at the end of the frame, so childCount stays fixed during the loop
        // and every child is removed.
        for (var i = 0; i < PlaceTransform.childCount; i++)
        {
            Destroy(PlaceTransform.GetChild(i).gameObject);
        }

        // Value 3 uses set 3, while value 7 uses a random set from 1 to 3. Zero or negative values
        // match no set and spawn no cubes.
        int ran = 1;
        if (namOfCube > 4)
        {
            ran = UnityEngine.Random.Range(1, 4);
        }
        else
        {
            ran = namOfCube;
        }

        for (int i = 0; i < namOfCube; i++)
        {
            var obj2 = Instantiate(cube, PlaceTransform);
            obj2.transform.localScale = Vector3.one;
            obj2.transform.SetParent(PlaceTransform);

            var newCube = obj2.GetComponent<Block>();
            if (newCube == null)
            {
                newCube = obj2.AddComponent<Block>();
            }

            if (ran == 1)
            {
                newCube.SetCube(Set1Bg, Set1IC);
            }

            if (ran == 2)
            {
                newCube.SetCube(Set2Bg, Set2IC);
            }

            if (ran == 3)
            {
                newCube.SetCube(Set3Bg, Set3IC);
            }

            if (ran == 4)
            {
                newCube.SetCube(Set4Bg, Set4IC);
            }
        }

        // Removing the chosen point stops two groups in a round from sharing a position. An empty
        // list makes the indexing throw.
        int randomSpown = Random.Range(0, spownPlaces.Count);

        obj.transform.localPosition = spownPlaces[randomSpown].localPosition;
        _blockContainers.Add(obj.GetComponent<BlockContainer>());
       spownPlaces.Remove(spownPlaces[randomSpown]);
    }

    public Transform winCanvas;
    public GameObject g;
    private int index;
}
