/*
 * Builds the dino counting game: a canvas with DinoCounting_Logic, a card row and two block
 * holders, the hint button, the final animator and a ChangeScene button leading to GamesScene.
 * Card and block prefabs are built as assets, each with a Button whose click calls its own
 * component by method name, then wired on their own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildDinoCounting()
        {
            var canvas = Add<Canvas>("Canvas", null, true);
            var logic = Add<DinoCounting_Logic>("DinoCounting_Logic", canvas);
            // Cards sit in a row 300 below the centre, blocks 100 above it.
            logic.cardHolder = Row("cardHolder", canvas, new Vector2(0, -300), new Vector2(1600, 300));
            logic.blockHolder_oneRow = Row("blockHolder_oneRow", canvas, new Vector2(0, 100), new Vector2(1600, 200));
            // Both block holders share a centre; the two-row holder is twice as tall as the
            // one-row holder.
            logic.blockHolder_twoRows = Row("blockHolder_twoRows", canvas, new Vector2(0, 100), new Vector2(1600, 400));
            // Bind returns the hint button, so the hint image lives on that same object.
            logic.hintImg = Bind(canvas, "ShowHint", logic.ShowHint).gameObject.AddComponent<Image>();
            logic.popUpAnim = Add<Animator>("final", canvas);
            Bind(logic, "ChangeScene", () => logic.ChangeScene("GamesScene"));

            // A card shows its number and as many dots; a block shows its count once tapped.
            logic.card_prefab = Player.AsAsset(() =>
            {
                var card = Add<CardCtrl>("card", null, true);
                // The listener is persistent and names CardClicked, so copies made from the prefab
                // keep it.
                Player.AddPersistentListener(card.gameObject.AddComponent<Button>().onClick, card, "CardClicked");
                // The dot prefab is an asset of its own, built while the card asset is being
                // built.
                card.dot_prefab = Player.AsAsset(() => Add<Image>("dot", null, true).gameObject);
                // Wiring is scoped to the card's object, since the prefab is not part of the
                // scene.
                Wiring.Wire(card.gameObject);
                return card.gameObject;
            });
            logic.block_prefab = Player.AsAsset(() =>
            {
                var block = Add<ValueBlock>("block", null, true);
                Player.AddPersistentListener(block.gameObject.AddComponent<Button>().onClick, block, "BlockClick");
                block.img = block.gameObject.AddComponent<Image>();
                Wiring.Wire(block.gameObject);
                return block.gameObject;
            });
            // GameParts adds the canvas's shared game pieces before the scene-wide wiring.
            GameParts(canvas);
            Wiring.Wire();
        }
    }
}
