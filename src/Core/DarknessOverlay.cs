/*
 * Covers the screen in black except for a soft circle around one player. Create builds a
 * persistent overlay canvas with one hole sprite and four black slabs. Every LateUpdate sizes the
 * hole to 55% of screen height, centres it on the player's screen position and fits the slabs
 * around its bounding box. The canvas is hidden while the player is missing or dead, no fight is
 * active, or there is no main camera.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BrainrotCards.Core
{
    /// Fullscreen darkness with a circular hole that follows one player. Four screen-canvas
    /// rects make the surround; the hole itself is a soft-edged sprite. The map needs no
    /// changes at all — we just cover it.
    public class DarknessOverlay : MonoBehaviour
    {
        public Player target;
        private RectTransform hole;
        private Canvas canvas;
        private Image[] sides;
        private static Sprite holeSprite;

        public static DarknessOverlay Create(Player target)
        {
            GameObject go = new GameObject("BrainrotCornMaze");
            // Survives scene loads, so the overlay outlives map changes until it is destroyed.
            DontDestroyOnLoad(go);
            DarknessOverlay d = go.AddComponent<DarknessOverlay>();
            d.target = target;
            d.Build();
            return d;
        }

        private void Build()
        {
            canvas = gameObject.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            canvas.sortingOrder = 50;

            GameObject holeGo = new GameObject("Hole");
            holeGo.transform.SetParent(transform, false);
            hole = holeGo.AddComponent<RectTransform>();
            Image holeImg = holeGo.AddComponent<Image>();
            holeImg.sprite = HoleSprite();
            holeImg.color = Color.black;
            holeImg.raycastTarget = false;

            sides = new Image[4];
            for (int i = 0; i < 4; i++)
            {
                GameObject go = new GameObject("Side" + i);
                go.transform.SetParent(transform, false);
                sides[i] = go.AddComponent<Image>();
                sides[i].color = Color.black;
                sides[i].raycastTarget = false;
                RectTransform r = sides[i].rectTransform;
                r.anchorMin = r.anchorMax = Vector2.zero;
                r.pivot = Vector2.zero;   // we position by bottom-left corner
            }
        }

        private static Sprite HoleSprite()
        {
            // Built once and cached in a static, shared by every overlay.
            if (holeSprite != null)
                return holeSprite;
            Texture2D tex = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            for (int y = 0; y < 256; y++)
                for (int x = 0; x < 256; x++)
                {
                    float d = Vector2.Distance(new Vector2(x, y), new Vector2(128f, 128f)) / 128f;
                    // Alpha is 0 inside 55% of the radius and ramps to 1 at the edge, so a pixel
                    // at distance 0.775 gets 0.5; corners beyond the radius stay fully black.
                    tex.SetPixel(x, y, new Color(0f, 0f, 0f, Mathf.Clamp01((d - 0.55f) / 0.45f)));
                }
            tex.Apply();
            holeSprite = Sprite.Create(tex, new Rect(0, 0, 256, 256), new Vector2(0.5f, 0.5f));
            return holeSprite;
        }

        private void LateUpdate()
        {
            bool live = target != null && !target.data.dead && Fight.Active && Camera.main != null;
            // Disabling the canvas rather than the object keeps LateUpdate running, so the overlay
            // comes back by itself once the conditions hold again.
            canvas.enabled = live;
            if (!live)
                return;

            float diameter = Screen.height * 0.55f;
            Vector2 center = Camera.main.WorldToScreenPoint(target.transform.position);
            // Anchored at the bottom-left, so the pixel point from WorldToScreenPoint is used
            // directly as the anchored position; the default centre pivot centres the hole on it.
            hole.anchorMin = hole.anchorMax = Vector2.zero;
            hole.sizeDelta = new Vector2(diameter, diameter);
            hole.anchoredPosition = center;

            float half = diameter / 2f;
            float w = Screen.width, h = Screen.height;
            // four slabs around the hole's bounding box
            Place(sides[0], 0f, 0f, w, Mathf.Max(0f, center.y - half));                    // below
            Place(sides[1], 0f, center.y + half, w, Mathf.Max(0f, h - (center.y + half))); // above
            // Left and right slabs only fill the band of height diameter between the other two,
            // and Max(0, …) shrinks a slab to nothing when the hole reaches past that screen edge.
            Place(sides[2], 0f, center.y - half, Mathf.Max(0f, center.x - half), diameter);// left
            Place(sides[3], center.x + half, center.y - half, Mathf.Max(0f, w - (center.x + half)), diameter); // right
        }

        private static void Place(Image img, float x, float y, float w, float h)
        {
            img.rectTransform.anchoredPosition = new Vector2(x, y);
            img.rectTransform.sizeDelta = new Vector2(w, h);
        }
    }
}
