/*
 * Keeps the selected child's id, avatar, name, station and crown counts in static fields, reached
 * through a lazily created singleton handle.
 */
using UnityEngine;

public class ChildData
{
    private static ChildData instance;
    public static int childId;
    public static int avatarId;
    public static string childName;
    public static int stationNo;
    public static int crownsNo;
    public static int tempCrownsNo;


    public static ChildData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ChildData();
            }
            return instance;
        }
    }

    /// <summary>
    /// Resets the shared static fields to zero and the name to empty.
    /// </summary>
    public void ResetChild()
    {
        childId = 0;
        avatarId = 0;
        childName = string.Empty;
        stationNo= 0;
        crownsNo = 0;
        tempCrownsNo = 0;
    }
}
