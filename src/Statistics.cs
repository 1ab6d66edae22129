using UnityEngine;

/// <summary>
/// The parents' zone page with one kid's statistics; a deep link sets the kid, topic and time.
/// </summary>
public class Statistics : MonoBehaviour
{
    public int idKid;
    public string currentTopic;
    public string currentTime;

    public void BuildStatistics(int kidId)
    {
        // not done yet
    }
}
