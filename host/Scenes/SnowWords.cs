/*
 * Builds the snow-words game on the trace canvas. UI parts go under canvasUI, and a root-level
 * holder carries six word positions with six colours. Prefab assets are built for the answer
 * circle, the value bubble and two particles, followed by the shared trace buttons and wiring.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildSnowWords()
        {
            var canvas = TraceGameCanvas();
            var logic = Add<SnowWords_Logic>("SnowWords_Logic");
            var ui = Add<RectTransform>("canvasUI", canvas);
            logic.wordImage = Add<Image>("wordImage", ui);
            logic.hintText = Label("hintText", ui);
            logic.correctWord_holder = Add<RectTransform>("correctWord_holder", ui);
            logic.correctWord_prefab = Player.AsAsset(() =>
            {
                var circle = Add<WordCircle>("WordCircle", null, true);
                circle.circle_img = circle.gameObject.AddComponent<Image>();
                circle.word_text = Label("word_text", circle);
                return circle.gameObject;
            });
            logic.valueWord_holder = Add<Transform>("valueWord_holder");
            logic.valueWord_positions = new Transform[6];
            for (int i = 0; i < 6; i++)
            {
                logic.valueWord_positions[i] = Add<Transform>("position" + i, logic.valueWord_holder);
                // Two rows of three: x is -4, 0 or 4 from i % 3, and y is 1.5 for the first three
                // and -2 for the rest, so position4 sits at (0, -2).
                logic.valueWord_positions[i].localPosition = new Vector3(-4f + 4f * (i % 3), i < 3 ? 1.5f : -2f, 0f);
            }
            // Six colours, the same count as the positions above.
            logic.valueWord_colors = new[] { Color.red, Color.green, Color.blue, Color.yellow, Color.white, Color.black };
            logic.valueWord_prefab = Player.AsAsset(() =>
            {
                var bubble = Add<ValueWord>("ValueWord");
                bubble.valueWord_img = bubble.gameObject.AddComponent<SpriteRenderer>();
                // The collider radius is local, so at the 0.4 scale set below it reaches 0.8 world
                // units.
                bubble.gameObject.AddComponent<SphereCollider>().radius = 2f;
                bubble.valueWord_text = Add<TextMesh>("valueWord_text", bubble);
                bubble.transform.localScale = Vector3.one * 0.4f;
                return bubble.gameObject;
            });
            logic.trace_particle = Player.AsAsset(() => Add<ParticleSystem>("TraceParticle").gameObject.AddComponent<SnowWord_Particle>().gameObject);
            logic.explosion_particle = Player.AsAsset(() => Add<ParticleSystem>("ExplosionParticle").gameObject.AddComponent<SnowWord_Explosion>().gameObject);
            // The PlayAudio button is both bound to the logic and kept as its song_bt object.
            logic.song_bt = Bind(ui, "PlayAudio", logic.PlayAudio).gameObject;
            TraceGameButtons(ui, canvas, logic.ShowHint, logic.HideHint, logic.ChangeScene, out logic.hintImg, out logic.popUpAnim);
            Wiring.Wire();
        }
    }
}
