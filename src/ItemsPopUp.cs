/*
 * Fills and shows a badge popup that compares the child's crown count with configured score
 * thresholds, and blocks map panning, pinch zoom and touch raycasts while open. BuildItemsPopUp
 * locks input, fires the "show" trigger and sets isOpen; ClosePopup reverses each of those steps.
 */
using Lean.Touch;
using UnityEngine;
using UnityEngine.UI;

public class ItemsPopUp : MonoBehaviour {
	public static ItemsPopUp instance;
	private Animator animator;
	public RectTransform content;
	public Text headerText;

	public UnlockedItem[] unlockedItems;

	public Image avatar;

	public LeanSideCamera2D panScript;
	public LeanTouch pinchScript;
	public TouchRaycast raycastScript;
	public bool isOpen;
	void Awake () {
		instance = this;
		//Animator component
		animator = GetComponent<Animator> ();
	}

	void OnDestroy () {
		instance = null;
	}

	//BuildItemsPopUp
	public void BuildItemsPopUp () {
		UserReports.instance.SendClick_Open_ItemPopUp ();

		content.anchoredPosition = Vector2.zero;

		int itemsUnlocked = 0;

		// Item i is shown as number i+1 against badgeScores[i]; with thresholds 5, 10, 20 and 12
		// crowns, two count as unlocked and the header reads "2/3ITEMS". badgeScores needs at
		// least as many entries as unlockedItems.
		for (int i = 0; i < unlockedItems.Length; i++) {
			unlockedItems[i].SetItem (i + 1, MainConfig.Instance.badgeScores[i], ChildData.crownsNo);
			if (ChildData.crownsNo >= MainConfig.Instance.badgeScores[i]) {
				itemsUnlocked += 1;
			}
		}

		headerText.text = itemsUnlocked.ToString () + "/" + unlockedItems.Length.ToString () + "ITEMS";

		avatar.sprite = Resources.Load<Sprite> ("Avatars/Avatar" + ChildData.avatarId);

		//Lock worldt scrolling and zoom in and out Pinch scipt and lock touch screen clicks
		panScript.getPan = false;
		pinchScript.enabled = false;
		raycastScript.playingVideo = true;

		animator.SetTrigger ("show");

		isOpen = true;
	}

	public void ClosePopup () {
		animator.SetTrigger ("hide");
		//Enable back things
		panScript.getPan = true;
		pinchScript.enabled = true;
		raycastScript.playingVideo = false;

		isOpen = false;

		StatsBar.instance.itemsButton.interactable = !StatsBar.instance.itemsButton.interactable;
	}
}
