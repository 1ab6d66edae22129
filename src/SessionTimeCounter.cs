/*
 * Tracks how long the user stays in each area of the app and reports each timed span to analytics.
 * A single persistent instance listens for scene loads and maps the active scene name to a session
 * name. When that name differs from the running session, it starts a new session, and starting a
 * session first ends the open one, which sends its duration. Mini-game scenes keep whichever
 * "GameScene" or "PathMapScene" session led into them, so time spent inside them counts toward
 * that session. Pausing the app ends the session, and resuming restarts it under the same name or
 * one derived from the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SessionTimeCounter : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance's Awake. Later copies destroy their own object, so only one
    /// counter survives scene changes.
    /// </summary>
    public static SessionTimeCounter _instance;
    
    /// <summary>
    /// Null until the first StartSession call with a non-null name. The pause handler's null check
    /// relies on this so it reports nothing before any session has begun.
    /// </summary>
    public string sessionName;
    public System.DateTime startTime;
    public System.DateTime endTime;
    /// <summary>
    /// True once the current session has been ended and reported. Together with sessionName, it
    /// tells the scene-load and pause handlers whether a session is still running.
    /// </summary>
    public bool endedSession = false;


    private void Awake() {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }


        // Runs on every Awake, including on duplicates that are about to be destroyed, because
        // Destroy does not leave the method. It always stores 1.
        PlayerPrefs.SetInt("lobbyEnteredTimes",1);
    }

    /// <summary>
    /// Ends the running session first, so its time is reported before the name and start time are
    /// overwritten. A null name, which comes from an unmapped scene, only ends the old session.
    /// sessionName and startTime stay as they were and endedSession stays true, so nothing is timed
    /// until a mapped scene loads.
    /// </summary>
    public void StartSession(string nameOfSession){

        if(sessionName!=null){
            if(!endedSession){
                EndSession();
            }
        }
        if(nameOfSession!=null){
            sessionName = nameOfSession;
            startTime = System.DateTime.Now;
            endedSession = false;

            
        }
    }

    /// <summary>
    /// Marks the session ended and measures it in seconds between two DateTime.Now readings. Spans
    /// of one second or less are dropped: a 0.8 second visit sends nothing, while 2.5 seconds is
    /// sent as 2.5.
    /// </summary>
    public void EndSession(){
        endedSession = true;
        endTime = System.DateTime.Now;
        float timeToDuration = (float)(endTime - startTime).TotalSeconds;

        if (timeToDuration>1){
            AnalyticsSingleton._instance.SendSession(sessionName,timeToDuration);
        }
    }


    /// <summary>
    /// Several scenes share one session name; for example, SeriesScene and VideoScene both give
    /// "VODScene", and SongScene and AlbumScene both give "SongsScene". Any scene not listed
    /// returns null.
    /// </summary>
    string GetSessionNameByScene(){
        string nameByScene = SceneManager.GetActiveScene().name; if (SceneManager.GetActiveScene().name=="CharacterZone"){
            nameByScene = "CharactersScene";
        }
        else if (SceneManager.GetActiveScene().name=="DownloadScene"){
            nameByScene = "DownloadsScene";			
        }
        else if (SceneManager.GetActiveScene().name=="GamesScene"){
            nameByScene = "GameScene";			
        }
        else if (SceneManager.GetActiveScene().name=="Lobby"){
            nameByScene = "Lobby";			
        }
        else if (SceneManager.GetActiveScene().name=="PathMap"){
            nameByScene = "PathMapScene";			
        }
        else if (SceneManager.GetActiveScene().name=="SongScene"){
            nameByScene = "SongsScene";			
        }
        else if (SceneManager.GetActiveScene().name=="VideoScene"){
            nameByScene = "VODScene";			
        }
        else if (SceneManager.GetActiveScene().name=="LogIn"){
            nameByScene = "Onboarding";			
        }        
        else if (SceneManager.GetActiveScene().name=="SeriesScene"){
            nameByScene = "VODScene";
        }
        else if (SceneManager.GetActiveScene().name=="AlbumScene"){
            nameByScene = "SongsScene";			
        }
        else if (SceneManager.GetActiveScene().name=="123Trace"){
            // Each mini-game scene inherits the running session name when it is "GameScene" or
            // "PathMapScene". With any other sessionName it falls through and returns the raw
            // scene name, such as "123Trace".
            if(sessionName == "GameScene"){
                nameByScene = "GameScene";
            }
            else if(sessionName == "PathMapScene"){
                nameByScene = "PathMapScene";
            }
        }
        else if (SceneManager.GetActiveScene().name=="ABCTrace"){
            if(sessionName == "GameScene"){
                nameByScene = "GameScene";
            }
            else if(sessionName == "PathMapScene"){
                nameByScene = "PathMapScene";
            }
        }
        else if (SceneManager.GetActiveScene().name=="FallingBalls"){
            if(sessionName == "GameScene"){
                nameByScene = "GameScene";
            }
            else if(sessionName == "PathMapScene"){
                nameByScene = "PathMapScene";
            }
        }
        else if (SceneManager.GetActiveScene().name=="MathPuzzle"){
            if(sessionName == "GameScene"){
                nameByScene = "GameScene";
            }
            else if(sessionName == "PathMapScene"){
                nameByScene = "PathMapScene";
            }
        }
        else if (SceneManager.GetActiveScene().name=="ShapeTrace"){
            if(sessionName == "GameScene"){
                nameByScene = "GameScene";
            }
            else if(sessionName == "PathMapScene"){
                nameByScene = "PathMapScene";
            }
        }
        else if (SceneManager.GetActiveScene().name=="WordsPuzzle"){
            if(sessionName == "GameScene"){
                nameByScene = "GameScene";
            }
            else if(sessionName == "PathMapScene"){
                nameByScene = "PathMapScene";
            }
        }
        else {
            // Null makes StartSession end the running session without starting another.
            nameByScene = null;
        }

        return nameByScene;
    }

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps exactly one handler attached, even
        // if the object is disabled and enabled again.
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }


    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    /// <summary>
    /// Called on every scene load. It returns early when the new scene belongs to a session that is
    /// still open. For example, loading AlbumScene while "SongsScene" runs keeps the original start
    /// time. Otherwise it derives a name, and StartSession closes the old session and opens the new
    /// one.
    /// </summary>
    private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        // This transitional scene neither ends nor starts a session.
        if(SceneManager.GetActiveScene().name=="EmptyLoading"){
            return;
        }
        if(SceneManager.GetActiveScene().name=="SeriesScene" && sessionName=="VODScene" && !endedSession){return;}
        if(SceneManager.GetActiveScene().name=="AlbumScene" && sessionName=="SongsScene" && !endedSession){return;}

        // A mini-game opened from the path map keeps the open "PathMapScene" session running.
        if(SceneManager.GetActiveScene().name=="123Trace" || 
        SceneManager.GetActiveScene().name=="ABCTrace" || 
        SceneManager.GetActiveScene().name=="FallingBalls" || 
        SceneManager.GetActiveScene().name=="MathPuzzle" || 
        SceneManager.GetActiveScene().name=="ShapeTrace" || 
        SceneManager.GetActiveScene().name=="WordsPuzzle"){
            if(sessionName =="PathMapScene" && !endedSession){return;}
        } 
        // The same check applies to mini-games opened under an open "GameScene" session.
        if(SceneManager.GetActiveScene().name=="123Trace" || 
        SceneManager.GetActiveScene().name=="ABCTrace" || 
        SceneManager.GetActiveScene().name=="FallingBalls" || 
        SceneManager.GetActiveScene().name=="MathPuzzle" || 
        SceneManager.GetActiveScene().name=="ShapeTrace" || 
        SceneManager.GetActiveScene().name=="WordsPuzzle"){
            if(sessionName =="GameScene" && !endedSession){return;}
        }
        if(SceneManager.GetActiveScene().name=="SongScene" && sessionName=="SongsScene" && !endedSession){return;}
        if(SceneManager.GetActiveScene().name=="VideoScene" && sessionName=="VODScene" && !endedSession){return;}

        if(SceneManager.GetActiveScene().name=="PathMap" && sessionName =="PathMapScene" && !endedSession){return;}

        if(SceneManager.GetActiveScene().name=="GamesScene" && sessionName =="GameScene" && !endedSession){return;}
        // Also reached when the matching session was already ended, for example after a pause, so
        // a fresh session starts for the scene.
        StartSession(GetSessionNameByScene());      
    }

    /// <summary>
    /// On pause, ends the open session. On resume, it restarts the session name that fits the
    /// active scene, because the pause already reported the old span. For example, a player paused
    /// in ShapeTrace under "GameScene" resumes with StartSession("GameScene") and a new start time.
    /// </summary>
    private void OnApplicationPause(bool pause) {

        if(pause){
            // Skips the report when no session has started yet or when it was already ended.
            if(sessionName!=null && !endedSession){EndSession();}
            return;
        }

        if(SceneManager.GetActiveScene().name=="SeriesScene" && sessionName=="VODScene"){
            // The session was ended on pause, so StartSession does not report it a second time.
            StartSession("VODScene");
            return;
        }
        if(SceneManager.GetActiveScene().name=="AlbumScene" && sessionName=="SongsScene"){
            StartSession("SongsScene");
            return;
        }

        // PathMap is included alongside the mini-games, so resuming on the map itself also
        // restores "PathMapScene".
        if(SceneManager.GetActiveScene().name=="123Trace" || 
        SceneManager.GetActiveScene().name=="ABCTrace" || 
        SceneManager.GetActiveScene().name=="FallingBalls" || 
        SceneManager.GetActiveScene().name=="MathPuzzle" || 
        SceneManager.GetActiveScene().name=="ShapeTrace" || 
        SceneManager.GetActiveScene().name=="WordsPuzzle" ||
        SceneManager.GetActiveScene().name=="PathMap"){
            if(sessionName =="PathMapScene"){
                StartSession("PathMapScene");
                return;
            }
        } 

        if(SceneManager.GetActiveScene().name=="123Trace" || 
        SceneManager.GetActiveScene().name=="ABCTrace" || 
        SceneManager.GetActiveScene().name=="FallingBalls" || 
        SceneManager.GetActiveScene().name=="MathPuzzle" || 
        SceneManager.GetActiveScene().name=="ShapeTrace" || 
        SceneManager.GetActiveScene().name=="WordsPuzzle" ||
        SceneManager.GetActiveScene().name=="GamesScene"){
            if(sessionName =="GameScene"){
                StartSession("GameScene");
                return;
            }
        }

        // Covers every other case, including a scene with no mapping, which leaves no session
        // running.
        StartSession(GetSessionNameByScene());
    }
}
