/*
 * On each enable, creates the configured number of smoke puffs under the left and right holders
 * and starts each with a staggered delay. Every enable adds a fresh set of puffs.
 */
using UnityEngine;

public class SpawnSmoke : MonoBehaviour
{
    public RectTransform leftHold;
    public RectTransform rightHold;
    public RectTransform bottomHold;

    public GameObject smokePrefab;
    public int leftNumOfSmoke = 5;
    public int rightNumOfSmoke = 5;
    public int bottomNumOfSmoke = 5;

    private void OnEnable()
    {
        if (leftHold != null && smokePrefab != null)
        {
            for (int i = 0; i < leftNumOfSmoke; i++)
            {
                // With worldPositionStays true the prefab keeps its world pose, then its scale is
                // set to a random 0.3 to 0.4 and its local position to y -20.
                GameObject _hold = Instantiate(smokePrefab, leftHold, true);

                _hold.transform.localScale = Vector3.one * Random.Range(0.3f, 0.4f);
                _hold.transform.localPosition = new Vector3(0f, -20f, 0f);

                // Delays step by 0.35 s per puff, so five puffs start at 0, 0.35, 0.7, 1.05 and
                // 1.4 s, each with one-second legs.
                _hold.GetComponent<SmokeAnim>().PlayAnim("left", 0.35f * i, 1);
            }
        }

        if (rightHold != null && smokePrefab != null)
        {
            for (int i = 0; i < rightNumOfSmoke; i++)
            {
                GameObject _hold = Instantiate(smokePrefab, rightHold, true);

                _hold.transform.localScale = Vector3.one * Random.Range(0.3f, 0.4f);
                _hold.transform.localPosition = new Vector3(0f, -20f, 0f);

                _hold.GetComponent<SmokeAnim>().PlayAnim("right", 0.35f * i, 1);
            }
        }
    }
}
