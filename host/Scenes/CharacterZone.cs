/*
 * Builds the avatar picker: a canvas holding CharactersLogic and a CharacterScroll carousel of
 * nine avatars in a scroll view. Each avatar is a 300 by 300 image placed 400 units further along
 * the content, bound to SwitchCharacter with its own index, and given a hidden check mark that the
 * logic's check array holds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>Avatars to choose from; an avatar's id is its place in the carousel.</summary>
        const int Avatars = 9;

        static void BuildCharacterZone()
        {
            var canvas = Add<Canvas>("Canvas", null, true);
            var logic = Add<CharactersLogic>("CharactersLogic", canvas);
            var carousel = Add<CharacterScroll>("CharacterScroll", canvas);
            carousel.canvas = (RectTransform)canvas.transform;
            carousel.scroll = Add<ScrollRect>("scroll", carousel);
            carousel.content = Add<RectTransform>("content", carousel.scroll);
            carousel.scroll.content = carousel.content;
            carousel.center = Add<RectTransform>("center", carousel);
            // Both keys are 1, so the curve returns 1 across the whole range from -1 to 1.
            carousel.curve = AnimationCurve.Linear(-1, 1, 1, 1);
            carousel.avatar_name = Label("avatar_name", carousel);
            carousel.description = Label("description", carousel);
            carousel.description.gameObject.AddComponent<DescriptionAlignment>();
            carousel.menuElements = new RectTransform[Avatars];
            logic.check = new GameObject[Avatars];
            logic.char_bt = new Button[Avatars];
            for (int i = 0; i < Avatars; i++)
            {
                // The loop variable is copied so each button's lambda keeps its own index;
                // capturing i directly would leave every lambda seeing 9 after the loop.
                int id = i;
                var avatar = Add<Image>("avatar" + id, carousel.content);
                avatar.rectTransform.sizeDelta = new Vector2(300, 300);
                // Avatar 3 sits at x = 1200, so the avatar at place id is always 400 × id along
                // the content.
                avatar.rectTransform.localPosition = new Vector3(400 * id, 0, 0);
                carousel.menuElements[id] = avatar.rectTransform;
                logic.char_bt[id] = Bind(avatar, "SwitchCharacter(" + id + ")", () => logic.SwitchCharacter(id));
                var check = Add<Image>("check", avatar);
                // The check starts fully transparent and inactive.
                check.color = new Color(1, 1, 1, 0);
                check.gameObject.SetActive(false);
                logic.check[id] = check.gameObject;
            }
            // Back leads to the Lobby scene.
            BackNavigation(canvas, () => logic.ChangeScene("Lobby"));
            Wiring.Wire();
        }
    }
}
