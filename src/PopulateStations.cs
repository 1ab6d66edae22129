/*
 * Renumbers and resets the station children of stationsTrans after a map scene has loaded: the
 * numbering starts at multi, default 10, so child 0 becomes "Station10", and each station's type
 * and stars are cleared. The pass repeats once per object tagged "Stations".
 */
using UnityEngine;

public class PopulateStations : MonoBehaviour
{
    public Transform stationsTrans;

    public void SetStations (int multi = 10)
    {
        GameObject[] maps = GameObject.FindGameObjectsWithTag("Stations");
        
        foreach (GameObject map in maps)
        {
            for(int i = 0; i < map.transform.childCount; i++){
                Transform station = stationsTrans.GetChild(i);
                int num = i + multi;
                station.name = "Station" + num.ToString();
                station.GetComponent<Station>().SetStationNumber(num);
                station.GetComponent<Station>().SetStationType("");
                station.GetComponent<Station>().SetAmountOfStars(0);
            }
        }
    }
}
