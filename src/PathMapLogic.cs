/*
 * Drives the level-path map screen: it fetches the child's station list from the server, or reuses
 * the cached StationsDataHolder copy, and paints it onto the Station objects. Each server record
 * is matched to a Station by its 1-based stationNo. Along the way it tracks the furthest open
 * station as curStationNo, opens key-station locks and applies trial blocking. It then moves the
 * avatar marker, the camera and the StatsBar to that station. After a game,
 * AnimateCameraAfterWinPopup opens the next station, stores the new stars and refetches the list
 * through MoveToStation. The `stations` list is indexed by stationNo - 1 throughout.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;

public class PathMapLogic : MonoBehaviour{
    public List<Station> stations;
    /// <summary>
    /// 1-based number of the furthest open station; most lookups read stations[curStationNo - 1],
    /// so it must be at least 1 before those run.
    /// </summary>
    public int curStationNo;
    public Vector3 curStationPosition;
    public CameraMooving moveCamScript;
    public Text curStationText;
    [SerializeField]
    GameObject _nextWorldButton, _previousWorldButton;
    /// <summary>
    /// Set from outside before AnimateCameraAfterWinPopup runs; that method reads it together with
    /// lastLevelNo.
    /// </summary>
    public int starsForLastLevel;
    public int lastLevelNo;
    public bool goNextStation;

    bool _isCanSeeWorldButton = true;
    public int _numberWorld = 0;
    public int NumberWorld => _numberWorld;
    bool _isSetWorld = false;

    bool _isProcessChangeWorld = false;
    public bool IsProcessChangeWorld => _isProcessChangeWorld;

    public bool IsCanSeeWorldButton  => _isCanSeeWorldButton;



    void Awake()
    {
        _isSetWorld =  false;
        // Falls back to a scene search so the camera calls below have a target when the field is
        // left unassigned in the inspector.
        if( moveCamScript ==  null)
        {
            moveCamScript = FindObjectOfType<CameraMooving>();
        }
    }

    public void NewMap(bool F, List<LockAnimationController> locks, int NumberOfStations, bool I = false){
        int num = NumberOfStations;
        for(int i = NumberOfStations; i < stations.Count; i++)
        {
            stations[i].SetStationNumber(num + 1);
            num++;
        }
        if(I) StartCoroutine(GetStationsNew(F: F));
        LockAllAnimations();
        SetKeyStations();
    }

    /// <summary>
    /// Reuses the cached station data when the last fetch succeeded, so no request is made;
    /// otherwise it shows loading and fetches. Tutorial steps 2–4 are reset to 2 and restarted only
    /// after the connection check reports back.
    /// </summary>
    public void Start(){
        if(StatsBar.instance)
            StatsBar.instance.ShowStatsBar();

        StationTask._instance.pathMapLogic = this;
        UserReports.instance.SendEntering_Path();
        _numberWorld  = 0;
        SetKeyStations();
        if(!StationsDataHolder._instance.stationsData.success){
            GetStationCoroutine();
        }
        else{
            LockAllAnimations();
            SetStationsFromServer(StationsDataHolder._instance.stationsData, false, false, true);
        }

        if (UserData.tutorialStepReady == 2
            || UserData.tutorialStepReady == 3
            || UserData.tutorialStepReady == 4)
        {
            UserData.tutorialStepReady = 2;
            CheckConnection.instance.isDone = false;
            CheckConnection.instance.CheckInternet();
            StartCoroutine(WaitForStatus());
        }
        else if(GenericLoading._instance){
            GenericLoading._instance.HideLoadingInTime(4f);
        }

        // Forces a generation-0 collection once the scene has been set up.
        System.GC.Collect(0, System.GCCollectionMode.Forced);

        SpowanStars?.Invoke();

        // Paired with the unsubscribe in OnDestroy so the camera's event does not keep calling
        // into a destroyed map.
        CameraMooving._instance.MovePlayerAvatar += ChangeWorld;
    }

    private void OnDestroy()
    {
        if(CameraMooving._instance)
            CameraMooving._instance.MovePlayerAvatar -= ChangeWorld;
    }

    /// <summary>
    /// Polls every 0.1 s until the connection check finishes. It then hides loading after 2 s and
    /// starts the tutorial only when the device is connected.
    /// </summary>
    IEnumerator WaitForStatus(){
        do{
            yield return new WaitForSeconds(.1f);
        }while(!CheckConnection.instance.isDone);

        if(GenericLoading._instance){
            GenericLoading._instance.HideLoadingInTime(2f);
        }
        if(CheckConnection.instance.connected){
            StartCoroutine(StartTutorial());
        }
    }

    IEnumerator StartTutorial(){
        yield return new WaitForSeconds(2f);
        StatsBar.instance.canShow = false;
        Tutorial.instance.heightCanvas.gameObject.SetActive(true);
        Tutorial.instance.widthCanvas.gameObject.SetActive(true);
        Tutorial.instance.Custom_Step9();
    }

    /// <summary>
    /// Renames the station objects "1".."N" and numbers them to match. It then marks key stations
    /// across the whole list, not just the first 180.
    /// </summary>
    public void SetStiosnNew()
    {
        for(int i = 0; i < stations.Count; i++)
        {
            stations[i].name = (i + 1).ToString();
        }

        for(int i = 0; i < stations.Count; i++)
        {
            stations[i].SetStationNumber(i + 1);
        }

        SetKeyStationsOver180();
    }

    public void GetStationCoroutineNew(bool needToMove){
        StartCoroutine(GetStations(needToMove : needToMove));
    }

    /// <summary>
    /// Resets the world index and numbers the stations 1..N before fetching, so server records can
    /// match by stationNo. The loading screen hides on a 3 s timer that is started right away, not
    /// when the response arrives.
    /// </summary>
    public void GetStationCoroutine(){
        GenericLoading._instance.ShowLoading();
        
        _isSetWorld = false;
        _numberWorld = 0;
        for(int i = 0; i < stations.Count; i++)
        {
            stations[i].SetStationNumber(i + 1);
        }
        StartCoroutine(GetStations(needToMove:true));
        GenericLoading._instance.HideLoadingInTime(3f);
    }

    /// <summary>
    /// indexToClose is a 0-based list index, so CloseNextStations(180) resets station 181 and every
    /// later one.
    /// </summary>
    public void CloseNextStations(int indexToClose){
        for(int i = indexToClose; i < stations.Count; i++){
            Station s = stations[i];
            s.closed = true;
            s.SetAmountOfStars(0);
            s.exists = false;
            s.SetStationType("none");
            s.PlaceKey();
        }
    }

    /// <summary>
    /// Same pass as SetStationsFromServer, except that trial users return before any avatar move
    /// and the avatar is never placed without animation.
    /// </summary>
    public void SetStationsFromServerNew(StationsData stationsData, bool afterTask, bool childSwitched){
        if(stationsData.user_status != "trial"){
            // -1 makes the trial check further down fail for every non-trial account.
            stationsData.trial_number_of_stations = -1;
        }

        for(int i = 0; i < stationsData.stations.Count; i++){
            SetStation(
                stationsData.stations[i].station_number,
                stationsData.stations[i].game,
                stationsData.stations[i].topic,
                stationsData.stations[i].type,
                stationsData.stations[i].closed,
                stationsData.stations[i].subject,
                stationsData.stations[i].id,
                stationsData.stations[i].stars,
                stationsData.stations[i].title,
                afterTask
            );
        }

        // Runs after all records are applied because UnlockKeyStations compares against the final
        // curStationNo.
        for(int i = 0; i < stationsData.stations.Count; i++){
            UnlockKeyStations(stationsData.stations[i].station_number);
        }

        int tempStationNo = curStationNo;
        Vector3 child = stations[0].transform.position;

        if((curStationNo - 1) > 0){
            child = stations[tempStationNo-1].transform.position;
        }

        if(stationsData.user_status == "trial" && stationsData.trial_number_of_stations > 0){
            for(int i = 0; i < stations.Count; i++){
                // Blocking starts at the trial count itself: with trial_number_of_stations = 20,
                // stations 1–19 stay open and 20 onward get the subscribe lock.
                if(stations[i].stationNo >= stationsData.trial_number_of_stations){
                    stations[i].SetUnsubcribeStation();
                }
                else {
                    stations[i].SetOpenStation();
                }
            }
            return;
        }

        if(childSwitched){
            AvatarMarker._instance.SetPositionAnimated(
                stations[tempStationNo-1].transform.position,
                stations[tempStationNo - 1]);
            StartCoroutine(AnimateCameraDelayed());
        }
    }

    /// <summary>
    /// Applies server records and then positions the avatar. On a plain entry (not afterTask,
    /// needToMove) the avatar snaps to the current station and walks in after 1 s. Otherwise a
    /// child switch animates it there.
    /// </summary>
    public void SetStationsFromServer(StationsData stationsData, bool afterTask, bool childSwitched, bool needToMove){
        if(stationsData.user_status != "trial"){
            stationsData.trial_number_of_stations = -1;
        }

        for(int i = 0; i < stationsData.stations.Count; i++){
            SetStation(
                stationsData.stations[i].station_number,
                stationsData.stations[i].game,
                stationsData.stations[i].topic,
                stationsData.stations[i].type,
                stationsData.stations[i].closed,
                stationsData.stations[i].subject,
                stationsData.stations[i].id,
                stationsData.stations[i].stars,
                stationsData.stations[i].title,
                afterTask
            );
        }

        for(int i = 0; i < stationsData.stations.Count; i++){
            UnlockKeyStations(stationsData.stations[i].station_number);
        }

        int tempStationNo = curStationNo;
        // Defaults to the first station when curStationNo is 1 or below, which keeps the index
        // from going negative.
        Vector3 child = stations[0].transform.position;

        if((curStationNo - 1) > 0){
            child = stations[tempStationNo-1].transform.position;
        }

        // Unlike the New variant, there is no return here, so trial users still get the avatar
        // placement below.
        if(stationsData.user_status == "trial" && stationsData.trial_number_of_stations > 0){
            for(int i = 0; i < stations.Count; i++){
                if(stations[i].stationNo >= stationsData.trial_number_of_stations){
                    stations[i].SetUnsubcribeStation();
                }
                else {
                    stations[i].SetOpenStation();
                }
            }
        }

        if(!afterTask & needToMove){
            AvatarMarker._instance.SetPosition(child); // Ustanavlivaem avatara na stantiyu
            // Called by method name, so renaming AnimateCameraWithMarker breaks this delay
            // silently.
            Invoke("AnimateCameraWithMarker", 1);
            return;
        }

        if(childSwitched){
            AvatarMarker._instance.SetPositionAnimated(stations[tempStationNo-1].transform.position,
                stations[tempStationNo - 1]);
            StartCoroutine(AnimateCameraDelayed());
        }

    }

    private IEnumerator AnimateCameraDelayed(){
        yield return new WaitForSeconds(1);
        AnimateCamera();
    }

    /// <summary>
    /// Does nothing while the win popup is visible (alpha not 0). Otherwise it zooms the camera and
    /// refreshes the experience, station-count and crown bars.
    /// </summary>
    public void AnimateCamera(Vector3 zero = default(Vector3)){
        if(WinPopUp.instance.GetComponent<CanvasGroup>().alpha != 0){
            Debug.Log("WIN POPUP ON SCREEN. camera won't be animated. Stats bar won't be touched.");
            return;
        }

        moveCamScript.ZoomInToPos(zero);
        StatsBar.instance.SetExpBar(curStationNo);
        int curStation = curStationNo;
        // The right label reads "180" until the child's saved station reaches 180, then "360". The
        // 360 clamp on the left label only runs when ChildData.stationNo is below 180; for
        // example, a saved station of 200 with curStationNo 200 shows "200" / "360".
        string rightText = "180";
        if(ChildData.stationNo >= 180){
            rightText = "360";
        }
        else if(curStation > 360){
            curStation = 360;
        }
        StatsBar.instance.SetLeftAndRightText(curStation.ToString(), rightText);
        StatsBar.instance.SetCrownsBar(MainConfig.Instance.GetCrownsForPreviousBadge(ChildData.crownsNo), MainConfig.Instance.GetCrownsForNextBadge(ChildData.crownsNo),
            ChildData.crownsNo, ChildData.tempCrownsNo, MainConfig.Instance.getSpriteForNextBadge(ChildData.crownsNo), MainConfig.Instance.getSpriteForCurBadge(ChildData.crownsNo));
    }

    /// <summary>
    /// Same as AnimateCamera, with one addition: the avatar walks the path to the current station
    /// and the camera zooms to Vector3.zero.
    /// </summary>
    public void AnimateCameraWithMarker(){
        if(WinPopUp.instance.GetComponent<CanvasGroup>().alpha != 0){
            Debug.Log("WIN POPUP ON SCREEN. camera won't be animated. Stats bar won't be touched.");
            return;
        }

        moveCamScript.ZoomInToPos(Vector3.zero);
        AvatarMarker._instance.AnimateAlongThePath(this.stations[curStationNo-1]);
        StatsBar.instance.SetExpBar(curStationNo);
        int curStation = curStationNo;
        string rightText = "180";
        if(ChildData.stationNo >= 180){
            rightText = "360";
        }
        else if(curStation > 360){
            curStation = 360;
        }
        StatsBar.instance.SetLeftAndRightText(curStation.ToString(), rightText);
        StatsBar.instance.SetCrownsBar(MainConfig.Instance.GetCrownsForPreviousBadge(ChildData.crownsNo), MainConfig.Instance.GetCrownsForNextBadge(ChildData.crownsNo), 
        ChildData.crownsNo, ChildData.tempCrownsNo, MainConfig.Instance.getSpriteForNextBadge(ChildData.crownsNo), MainConfig.Instance.getSpriteForCurBadge(ChildData.crownsNo));
    }

    /// <summary>
    /// Completes a finished game using lastLevelNo and starsForLastLevel. Level 360 shows the
    /// path-completed popup with full bars. Any other level with at least one star opens the
    /// following station.
    /// </summary>
    public void AnimateCameraAfterWinPopup(){
        Debug.Log("win the game take the world ");
        StatsBar.instance.SetCrownsBar(MainConfig.Instance.GetCrownsForPreviousBadge(ChildData.crownsNo), MainConfig.Instance.GetCrownsForNextBadge(ChildData.crownsNo), 
            ChildData.crownsNo, ChildData.tempCrownsNo, MainConfig.Instance.getSpriteForNextBadge(ChildData.crownsNo), MainConfig.Instance.getSpriteForCurBadge(ChildData.crownsNo), true);
        
        if(lastLevelNo==360)
        {
            AlertsSingleton._instance.PathCompleted_PopUp_Show(true);
            StatsBar.instance.SetExpBar(360);
            StatsBar.instance.SetLeftAndRightText("360", "360");
        }
        else if(starsForLastLevel > 0){
            OpenNextStation(lastLevelNo);
        }
        
        // Runs even at zero stars; SetStarsIfMore ignores zero itself.
        SetStarsIfMore(lastLevelNo, starsForLastLevel);

        
        Debug.Log("Animating avatar");
        
        if(lastLevelNo < 360){
            moveCamScript.choosenStation = this.stations[this.curStationNo-1];
            Debug.Log("zooming to zero");
            moveCamScript.ZoomInToPos(Vector3.zero);
        }
        else if(StatsBar.instance){
            Debug.Log("lastLevelNo => 360");
            StatsBar.instance.canShow = true;
        }
        // At station 181 the avatar is moved straight there with animation; every other station
        // walks the path and refetches through MoveToStation.
        if(curStationNo != (181))
            StartCoroutine(MoveToStation());
        if(curStationNo == 181)
            AvatarMarker._instance.SetPositionAnimated(this.stations[this.curStationNo-1].transform.position,
                this.stations[this.curStationNo-1]);
    }


    /// <summary>
    /// Open station after game
    /// </summary>
    /// <param name="curStationNumber"></param>
    public void OpenNextStation(int curStationNumber){   // sam nahodit stanciyu kotoraya doljna otkritsya
        // curStationNumber is used as a 0-based index, so passing the finished level number opens
        // the next station: level 5 opens stations[5], which is station 6. The cached server copy
        // is updated as well, so a later cache-based Start sees it open.
        int offset = 0;
            if(stations[curStationNumber].exists){   // open station
                stations[curStationNumber].closed = false;
                StationsDataHolder._instance.stationsData.stations[curStationNumber].closed = false;
                // First moves curStationNo to the last station in the unbroken open run from the
                // start. The check below then makes sure it is at least curStationNumber.
                GetCurrentStation();
                if(curStationNo < curStationNumber+offset){
                    curStationNo = curStationNumber + offset;
                    curStationText.text = curStationNo.ToString();
                }
                curStationPosition = this.stations[curStationNo-1].transform.position;
                ChildData.stationNo = curStationNo;
                StatsBar.instance.SetExpBar(curStationNo);
                int curStation = curStationNo;
                string rightText = "180";
                if(ChildData.stationNo >= 180){
                    rightText = "360";
                }
                else if(curStation > 360){
                    curStation = 360;
                }
                StatsBar.instance.SetLeftAndRightText(curStation.ToString(), rightText);
            }
    }

    /// <summary>
    /// stationNo is 1-based; 0 or a number past the list throws.
    /// </summary>
    public void SetCurStationTo(int stationNo){
        this.curStationNo = stationNo;
        curStationPosition = this.stations[stationNo-1].transform.position;
    }

    public Station GetStationForNo(int stationNo){
        return stations[stationNo-1];
    }

    /// <summary>
    /// True while the station has no stars yet, which means the star animation would be a
    /// first-time one.
    /// </summary>
    public bool ReplayedAnimationStation(int stationNo){
        if(stations[stationNo-1].starsAmount > 0){
            return false;
        }
        return true;
    }

    /// <summary>
    /// Keeps the best result: a higher count animates and is written to the cache. An equal count
    /// only replays the animation, and a lower count or zero changes nothing.
    /// </summary>
    public void SetStarsIfMore(int curStationNo, int starsNumber){
        if( starsNumber == 0 ) 
            return;
        
        if(stations[curStationNo-1].starsAmount < starsNumber){
            stations[curStationNo-1].SetAmountOfStarsAnimated(starsNumber);
            StationsDataHolder._instance.stationsData.stations[curStationNo-1].stars = starsNumber;
        }
        else if(stations[curStationNo-1].starsAmount == starsNumber){
            stations[curStationNo-1].SetAmountOfStarsAnimated(starsNumber);
        }
    }

    public void GoLobby(){
        if(GenericLoading._instance){
            // Fades through the given colour when a loader exists, and otherwise loads the Lobby
            // scene directly.
            GenericLoading._instance.FadeAndLoad(null, new Color32(228,69,30,255), "Lobby");
        }
        else{
            UnityEngine.SceneManagement.SceneManager.LoadScene("Lobby");
        }
    }

    /// <summary>
    /// Stops at the first key number above 180 (number - 1 &gt;= 180), so any later entries are
    /// only skipped correctly if MainConfig lists keyStations in ascending order.
    /// </summary>
    public void SetKeyStations(){
        List<int> keyStationNumbers = MainConfig.Instance.keyStations;
        int keyStationsCount = keyStationNumbers.Count;
        for(int i = 0; i < keyStationsCount; i++){
            if(keyStationNumbers[i] - 1 >= 180){
                return;
            }
            stations[keyStationNumbers[i]-1].SetKeyStation(true);
        }
    }

    /// <summary>
    /// Same marking, but bounded by the actual number of stations, for maps extended past 180.
    /// </summary>
    public void SetKeyStationsOver180(){
        List<int> keyStationNumbers = MainConfig.Instance.keyStations;
        int keyStationsCount = keyStationNumbers.Count;
        int stationsCount = stations.Count;
        for(int i = 0; i < keyStationsCount; i++){
            if(keyStationNumbers[i] > stationsCount)
            {
                break;
            }
            stations[keyStationNumbers[i]-1].SetKeyStation(true);
        }
    }

    public void LockAllAnimationsForNewPeice(List<LockAnimationController> locks){
        foreach (LockAnimationController item in locks)
        {
            item.ResetLock();
        }
    }
    
    /// <summary>
    /// Finds every lock in the loaded scenes and resets it. The caller then reopens the ones that
    /// qualify through UnlockKeyStations.
    /// </summary>
    public void LockAllAnimations(){
        LockAnimationController[] locks = FindObjectsOfType<LockAnimationController>();
        foreach (LockAnimationController item in locks)
        {
            item.ResetLock();
        }
    }

    public void CloseAllStationsParMap(List<Station> stations){
        foreach (Station item in stations)
        {
            item.closed = true;
            item.SetAmountOfStars(0);
            item.exists = false;
            item.SetStationType("none");
            item.PlaceKey();
        }

    }

    /// <summary>
    /// Resets every station to closed, starless, non-existent and grey. PlaceKey shows the key
    /// again on key stations, since SetAmountOfStars(0) leaves it alone.
    /// </summary>
    public void CloseAllStations()
    {
        foreach (Station item in stations)
        {
            item.closed = true;
            item.SetAmountOfStars(0);
            item.exists = false;
            item.SetStationType("none");
            item.PlaceKey();
        }
    }

    /// <summary>
    /// Opens a key station's lock without animation when the station is open and behind the current
    /// one. At 360 it also opens the current station's own lock. The lock is found by its stationNo
    /// among objects tagged "lock".
    /// </summary>
    public void UnlockKeyStations(int stationNo){
        foreach (Station item in stations){
            if(item.stationNo == stationNo){
                if(stationNo < curStationNo || (curStationNo == 360 && stationNo == curStationNo)){
                    if(!item.closed && item.keyStation){
                        GameObject[] locks = GameObject.FindGameObjectsWithTag("lock");
                        foreach (GameObject curLock in locks)
                        {
                            LockAnimationController lc = curLock.GetComponent<LockAnimationController>();
                            if(lc.stationNo == stationNo){
                                lc.OpenLockSilently();
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Matches by stationNo, not list position. An open record moves curStationNo to itself unless
    /// afterTask, so the last open record in server order becomes current.
    /// </summary>
    private void SetStation(int stationNo, int game, string topic, string type, bool closed, int subject, int id, int starsAmount, string title, bool afterTask){
        foreach (Station item in stations){
            if(item.stationNo == stationNo){
                item.game = game;
                item.SetStationType(topic);
                item.type = type;
                item.closed = closed;
                item.subject = subject;
                item.id = id;
                item.exists = true;
                item.SetAmountOfStars(starsAmount);
                item.title = title;

                if(!closed && !afterTask){
                    curStationNo = stationNo;
                    curStationText.text = curStationNo.ToString();
                    curStationPosition = item.transform.position;
                }
                else{
                    break;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Walks from the first station and stops at the first closed one, leaving curStationNo on the
    /// last station of the opening unbroken run.
    /// </summary>
    private void GetCurrentStation(){
        foreach (Station item in stations){
            if(item.closed){
                return;
            }
            else{
                curStationNo = item.stationNo;
                curStationText.text = curStationNo.ToString();
                curStationPosition = item.transform.position;
            }
        }
    }

    /// <summary>
    /// Waits 0.3 s, walks the avatar and resets the locks. It then refetches with default flags,
    /// which makes SetStationsFromServer place the avatar and animate the camera again.
    /// </summary>
    IEnumerator MoveToStation(){
        yield return new WaitForSeconds(0.3f);
        AvatarMarker._instance.AnimateAlongThePath(this.stations[curStationNo-1]);
        LockAllAnimations();
        yield return StartCoroutine(GetStations());
    }

    /// <summary>
    /// Invoked once at the end of Start.
    /// </summary>
    public System.Action SpowanStars;



    public void ShowSwapWorldButton()
    {
    }


    /// <summary>
    /// Hides both world buttons and records that they should not be shown.
    /// </summary>
    public void HideSwapWorldButton()
    {
        _nextWorldButton.SetActive(false);
        _previousWorldButton.SetActive(false);

        _isCanSeeWorldButton =  false;
    }


    public void ChangeWorld()
    {
    }

    /// <summary>
    /// Posts the child id, using 1 when ChildData.childId is 0, and adds two configured header
    /// pairs to the form headers. A network error or empty body triggers the connection check.
    /// "Should subscribe" opens the subscribe popup, and any other failure message, "user blocked"
    /// included, reaches the info popup.
    /// </summary>
    IEnumerator GetStations(bool afterTask = false, bool childSwitcher = true, bool needToMove = true){
        WWWForm form = new WWWForm();
        int childId = 1;
        if(ChildData.childId != 0){
            childId = ChildData.childId;
        }
        form.AddField("id_child", childId);

        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1,ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2,ServerData.Instance.value2);
        byte[] rawData = form.data;

        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.getStations, rawData, headers);
        yield return www;

        if(www.error != null || string.IsNullOrEmpty(www.text)){
            CheckConnection.instance.CheckInternetConnection();
        }
        else{
            StationsData data = JsonUtility.FromJson<StationsData>(www.text);
            if(!data.success){
                
                if(data.message == "user blocked"){
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
                }
                if(data.message == "Should subscribe"){
                    Subscribe_PopUp.instance.Open_SubscribePopUp();
                }
                else{
                    InfoPopup._instance.ShowInfoPopup(data.message);
                }
            }
            else{
                
                // Stations are closed before the response is applied, so any station missing from
                // the response stays closed and locked.
                LockAllAnimations();
                CloseAllStations();
                StationsDataHolder._instance.stationsData = data;
                SetStationsFromServer(data, afterTask, childSwitcher, needToMove);
            }
        }
    }

    /// <summary>
    /// Like GetStations but without resetting locks or closing stations first. Stations absent from
    /// the response keep their earlier state.
    /// </summary>
    IEnumerator GetStationsNew(bool afterTask = false, bool childSwitcher = true, bool F = false){
        WWWForm form = new WWWForm();
        int childId = 1;
        if(ChildData.childId != 0){
            childId = ChildData.childId;
        }
        form.AddField("id_child", childId);

        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1,ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2,ServerData.Instance.value2);
        byte[] rawData = form.data;

        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.getStations, rawData, headers);
        yield return www;

        if(www.error != null || string.IsNullOrEmpty(www.text)){
            CheckConnection.instance.CheckInternetConnection();
        }
        else{
            StationsData data = JsonUtility.FromJson<StationsData>(www.text);
            if(!data.success){
                
                if(data.message == "user blocked"){
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
                }
                if(data.message == "Should subscribe"){
                    Subscribe_PopUp.instance.Open_SubscribePopUp();
                }
                else{
                    InfoPopup._instance.ShowInfoPopup(data.message);
                }
            }
            else{
                StationsDataHolder._instance.stationsData = data;
                SetStationsFromServerNew(data, afterTask, childSwitcher);
            }
        }
    }
}
