/*
 * Moves an avatar along a path bar to a station position read from a config, and opens the path
 * map scene when pressed.
 */
using Configs;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PathBarHandler : MonoBehaviour {
    [SerializeField]
    private StationPositionDataConfig _config;
    [SerializeField]
    private RectTransform _avatarTr;

    [SerializeField]
    int _currentStationId;

    public void OnPressButton()
    {
        // The previous game name is cleared before leaving; the scene loads through the
        // GenericLoading fade when that instance exists, or directly otherwise.
        GameSceneLogic.previous_game_name = string.Empty;
        var sceneName = "PathMap";
        if(GenericLoading._instance)//ensure we have access to the generic loading
            GenericLoading._instance.FadeAndLoad(null, new Color(0.894117653f, 0.270588249f, 0.117647067f), sceneName);
        else
            SceneManager.LoadScene(sceneName);
    }

    [ContextMenu("UpdateWithCurrentStationId")]
    public void UpdateWithCurrentStationId() {
        OnChangeValueOfStation(_currentStationId);
    }
        
    /// <summary>
    /// The raw id is stored, but ids above 180 drop by 180 (200 becomes 20) before lookup; the
    /// avatar goes to Mul × (Position + Offset) on each axis, and stays put if no station has that
    /// id.
    /// </summary>
    public void OnChangeValueOfStation(int stationId) {
        _currentStationId = stationId;

        if (stationId > 180 )
            stationId = stationId - 180;

        var ourStation = _config.Stations.Find(a => a.Id == stationId);
        if (ourStation != null) {
            var xPos = _config.Mul.x * (ourStation.Position.x + _config.Offset.x);
            var yPos = _config.Mul.y * (ourStation.Position.y + _config.Offset.y);
            _avatarTr.anchoredPosition = new Vector2(xPos, yPos);
        }
    }
}
