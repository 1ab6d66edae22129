/*
 * Holds a volume slider and switches to a disconnect dialog by activating that dialog and hiding
 * this panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Google.Cast.RemoteDisplay.UI
{
    public class CastControlsDialog : MonoBehaviour
    {
        public Slider volumeSlider;
        public GameObject castDisconnectDialog;

        public void OnVolumeSet() { }

        public void ShowCastDisconnectDialog()
        {
            castDisconnectDialog.SetActive(true);
            this.gameObject.SetActive(false);
        }
    }
}
