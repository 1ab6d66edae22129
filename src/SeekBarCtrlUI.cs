using UnityEngine;

/// <summary>
/// The casting screen's seek bar; CastingUIController only holds a reference to it.
/// </summary>
public class SeekBarCtrlUI : MonoBehaviour
{
}
