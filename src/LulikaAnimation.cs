/*
 * Swings the object forever between two small random tilts using eased two-second rotations. It
 * starts from a randomly chosen side.
 */
using UnityEngine;
using DG.Tweening;

public class LulikaAnimation : MonoBehaviour {

    void Start () {

        // The integer Random.Range excludes its maximum, so side is 0 or 1, firstRot is -10 or -9,
        // and secondRot is 8 or 9.
        int side = UnityEngine.Random.Range (0, 2);

        float firstRot = UnityEngine.Random.Range (-10, -8);
        float secondRot = UnityEngine.Random.Range (8, 10);

        if (side == 1) {

            transform.localEulerAngles = new Vector3 (0, 0, firstRot);
            // Each sequence rotates to the other tilt and back, ending where it began. Yoyo then
            // replays it reversed, which traces the same path.
            Sequence seq = DOTween.Sequence ();
            seq.Append(transform.DORotate (new Vector3(0, 0, secondRot), 2f, RotateMode.Fast).SetEase (Ease.InOutQuad));
            seq.Append(transform.DORotate (new Vector3(0, 0, firstRot), 2f, RotateMode.Fast).SetEase (Ease.InOutQuad));

            seq.SetLoops (-1, LoopType.Yoyo);

        } else {
            transform.localEulerAngles = new Vector3 (0, 0, secondRot);
            Sequence seq = DOTween.Sequence ();
            seq.Append(transform.DORotate (new Vector3(0, 0, firstRot), 2f, RotateMode.Fast).SetEase (Ease.InOutQuad));
            seq.Append(transform.DORotate (new Vector3(0, 0, secondRot), 2f, RotateMode.Fast).SetEase (Ease.InOutQuad));

            seq.SetLoops (-1, LoopType.Yoyo);
        }
	}
}
