/*
 * Spawns floating text that rises, slows, pops in scale and fades, then destroys itself once its
 * life in seconds is over. The player overload only moves the position 1.8 units above the player.
 */
using UnityEngine;

namespace BrainrotCards.Core
{
    /// Floating combat text that drifts up and fades. Works fully client-side.
    /// Pass a player to show it above their head.
    public class Popup : MonoBehaviour
    {
        private Vector3 velocity = new Vector3(0f, 2.5f, 0f);
        private float born;
        private float life;
        private TextMesh tm;
        private Color color;

        private static Font font;

        public static void Show(Player p, string text, Color color, float life = 1.4f)
        {
            if (p == null)
                return;
            Show((Vector2) p.transform.position + Vector2.up * 1.8f, text, color, life);
        }

        public static void Show(Vector2 pos, string text, Color color, float life = 1.4f)
        {
            if (font == null)
                font = Resources.GetBuiltinResource<Font>("Arial.ttf");

            GameObject go = new GameObject("BrainrotPopup");
            go.transform.position = new Vector3(pos.x, pos.y, -5f);
            TextMesh tm = go.AddComponent<TextMesh>();
            // Rich text is off, so any markup in the text is shown literally.
            tm.richText = false;
            tm.text = text;
            tm.font = font;
            tm.fontSize = 64;
            tm.characterSize = 0.08f;
            tm.anchor = TextAnchor.MiddleCenter;
            tm.alignment = TextAlignment.Center;
            tm.fontStyle = FontStyle.Bold;
            tm.color = color;
            // The TextMesh glyphs need the font's own material to render.
            go.GetComponent<MeshRenderer>().material = font.material;
            go.GetComponent<MeshRenderer>().sortingOrder = 500;

            Popup popup = go.AddComponent<Popup>();
            popup.tm = tm;
            popup.color = color;
            popup.born = Time.time;
            popup.life = life;
        }

        private void Update()
        {
            float t = (Time.time - born) / life;
            if (t >= 1f)
            {
                Destroy(gameObject);
                return;
            }

            transform.position += velocity * Time.deltaTime;
            // Velocity decays at about twice its value per second, so the rise eases out.
            velocity *= 1f - 2f * Time.deltaTime;

            // pop in, then settle, then fade
            float scale = t < 0.1f ? Mathf.Lerp(0.5f, 1.2f, t / 0.1f) : Mathf.Lerp(1.2f, 1f, (t - 0.1f) * 3f);
            // Scale goes from 0.5 to 1.2 in the first tenth of life, back to 1 by t ≈ 0.43, and
            // Lerp's clamping holds it there.
            transform.localScale = Vector3.one * scale;
            // Fully opaque until 70% of life, then fades to zero, so t = 0.85 gives alpha 0.5.
            tm.color = new Color(color.r, color.g, color.b, 1f - Mathf.Clamp01((t - 0.7f) / 0.3f));
        }
    }
}
