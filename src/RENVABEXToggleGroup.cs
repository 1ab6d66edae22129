using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RENVABEXToggleGroup : MonoBehaviour
{
    public static RENVABEXToggleGroup instance;
    public List<RENVABEXToggle> Toggles = new List<RENVABEXToggle>();

    private void Awake()
    {
        if (instance != null)
        {
            // Destroy takes effect only at the end of the frame, so return here to keep the
            // existing group as instance.
            Destroy(this);
            return;
        }

        instance = this;

        if (Toggles.Count == 0)
        {
            Toggles = GetComponentsInChildren<RENVABEXToggle>().ToList();
        }
    }

    private void Start()
    {
        // Selects the first toggle; First() throws if Toggles is empty.
        Toggles.First().OnClick();
    }

    public void CloseAll()
    {
        foreach (var t in Toggles)
        {
            t.SetDownImage();
        }
    }
}
