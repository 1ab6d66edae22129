/*
 * Keeps a stats canvas alive across scene loads and, on request, creates a left-to-right or
 * right-to-left parent zone inside it. Which one is used depends on TextsHolder's RTL flag. The
 * new child copies the prefab's offsets, is placed first among its siblings so later UI is drawn
 * over it, and is set to unit scale.
 */
using UnityEngine;

public class StatsCanvas : MonoBehaviour {

    public GameObject parent_zone;
    public GameObject rtl_parent_zone;

    void Awake () {
        DontDestroyOnLoad(gameObject);
    }

    public void SpawnParentZone () {
        GameObject parent;
        if (TextsHolder._instance.RTL == false)
        {
            parent = Instantiate(parent_zone, this.transform);
            // Instantiating under a parent can change the rect's offsets, so the prefab's
            // offsetMin and offsetMax are copied back to keep the same inset.
            parent.transform.GetComponent<RectTransform> ().offsetMin = new Vector2 (parent_zone.GetComponent<RectTransform> ().offsetMin.x, parent_zone.GetComponent<RectTransform> ().offsetMin.y);
            parent.transform.GetComponent<RectTransform> ().offsetMax = new Vector2 (parent_zone.GetComponent<RectTransform> ().offsetMax.x, parent_zone.GetComponent<RectTransform> ().offsetMax.y);
        }
        else
        {
            parent = Instantiate(rtl_parent_zone, this.transform);
            parent.transform.GetComponent<RectTransform> ().offsetMin = new Vector2 (rtl_parent_zone.GetComponent<RectTransform> ().offsetMin.x, rtl_parent_zone.GetComponent<RectTransform> ().offsetMin.y);
            parent.transform.GetComponent<RectTransform> ().offsetMax = new Vector2 (rtl_parent_zone.GetComponent<RectTransform> ().offsetMax.x, rtl_parent_zone.GetComponent<RectTransform> ().offsetMax.y);
        }
        parent.transform.SetAsFirstSibling ();
        parent.transform.localScale = Vector3.one;
    }
}
