using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace FallingBalls
{
    public class ClueLogic : MonoBehaviour
    {
        public FallingBlocksLogic logicScript; // the master which contains all the logic and data
        public Image clueImage; // top button to get clue image
        public Sprite activeClue, inActiveClue; // active/Inactive clue sprites
        public Transform solutionBlock; // solution Block - everything is ready, we just need to instantiate them on the fly if needed.

        public GameObject dragableNumberPrefab; // dragable prefab - instantiated on the fly in falling_numbers scene

        public bool canBeUsed;
        public bool usedClue;

        // decide if this object should be available based on the current progress.
        public void SetClueButton(bool active)
        {
            canBeUsed = active;
            if (active)
            {
                // Fades the button to red over one second while a clue is available.
                DOTweenModuleUI.DOColor(clueImage, Color.red, 1);
            }
            else
            {
                DOTweenModuleUI.DOColor(clueImage, new Color32(255, 198, 0, 255), 1);
                // Switching the button off also clears usedClue, so the next active round starts
                // with the clue unused.
                usedClue = false;
            }
        }

        /// <summary>
        /// Lays a half-transparent copy of each solution number on its own slot as a hint; does
        /// nothing unless canBeUsed is set.
        /// </summary>
        public void UseClue()
        {
            if (!canBeUsed) return;
            SoundManager.instance.PlayClue();
            Debug.Log("here");

            usedClue = true;
            int children = solutionBlock.childCount;

            for (int i = 0; i < children; i++)
            {
                GameObject tmp = Instantiate(dragableNumberPrefab, Vector3.zero, Quaternion.identity);
                // The copy goes under slot i, not under solutionBlock itself, so the childCount
                // read above stays the same while the loop runs.
                tmp.transform.SetParent(solutionBlock.GetChild(i));
                RectTransform tmpRect = tmp.GetComponent<RectTransform>();
                tmpRect.localScale = Vector3.one;
                tmpRect.localPosition = Vector3.zero;
                // Last sibling so the hint draws above the slot's other children.
                tmpRect.SetAsLastSibling();
                tmp.GetComponent<DragableNumber>().SetNumberText(solutionBlock.GetChild(i).GetComponent<SolutionNumber>().number);
                // SetHalfAlpha also sets clueNumber, which HideClue relies on to find these
                // copies.
                tmp.GetComponent<DragableNumber>().SetHalfAlpha();
            }
        }

        /// <summary>
        /// Destroys only the hint copies and leaves numbers the player placed; the objects go away
        /// at the end of the frame.
        /// </summary>
        public void HideClue()
        {
            DragableNumber[] objs = solutionBlock.GetComponentsInChildren<DragableNumber>();
            foreach (var item in objs)
            {
                if (item.clueNumber)
                {
                    Destroy(item.gameObject);
                }
            }
        }
    }
}
