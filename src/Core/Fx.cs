/*
 * Builds visual effects in code instead of loading assets. It lazily creates one shared line
 * material and one soft circle sprite. Ring spawns an object whose LineRenderer circle grows and
 * fades over 0.35 seconds and then destroys itself.
 */
using UnityEngine;

namespace BrainrotCards.Core
{
    /// Tiny procedural effects (no asset bundle to ship): an expanding ring and a
    /// reusable circle sprite. Everything is short-lived, self-destructing, client-side.
    public static class Fx
    {
        private static Material lineMat;
        /// <summary>
        /// Created on first use and cached, so every Ring shares this one material.
        /// </summary>
        public static Material LineMaterial =>
            lineMat != null ? lineMat : (lineMat = new Material(Shader.Find("Sprites/Default")));

        private static Sprite circle;
        public static Sprite Circle
        {
            get
            {
                if (circle != null)
                    return circle;
                Texture2D tex = new Texture2D(128, 128, TextureFormat.RGBA32, false);
                for (int y = 0; y < 128; y++)
                    for (int x = 0; x < 128; x++)
                    {
                        float d = Vector2.Distance(new Vector2(x, y), new Vector2(64f, 64f)) / 64f;
                        // Alpha stays 1 out to 75% of the radius and falls to 0 at the edge, so d
                        // = 0.875 gives 0.5.
                        float a = Mathf.Clamp01((1f - d) * 4f);   // soft edge, solid core
                        tex.SetPixel(x, y, new Color(1f, 1f, 1f, a));
                    }
                tex.Apply();
                // 128 pixels per unit makes the sprite one world unit wide.
                circle = Sprite.Create(tex, new Rect(0, 0, 128, 128), new Vector2(0.5f, 0.5f), 128f);
                return circle;
            }
        }

        public static void Ring(Vector2 center, float radius, Color color)
        {
            GameObject go = new GameObject("BrainrotRing");
            go.transform.position = new Vector3(center.x, center.y, -5f);
            Ring r = go.AddComponent<Ring>();
            r.Init(radius, color);
        }
    }

    public class Ring : MonoBehaviour
    {
        private LineRenderer lr;
        private float radius;
        private float born;
        private Color color;
        private const int Segments = 48;
        private const float Life = 0.35f;

        public void Init(float radius, Color color)
        {
            this.radius = radius;
            this.color = color;
            born = Time.time;
            lr = gameObject.AddComponent<LineRenderer>();
            lr.material = Fx.LineMaterial;
            // One extra point repeats the first angle, which closes the loop.
            lr.positionCount = Segments + 1;
            // Points are in local space, so the circle stays centred on the object's position.
            lr.useWorldSpace = false;
            lr.widthMultiplier = 0.25f;
            lr.sortingOrder = 400;
        }

        private void Update()
        {
            float t = (Time.time - born) / Life;
            if (t >= 1f)
            {
                Destroy(gameObject);
                return;
            }
            // Square-root easing means that at t = 0.25 the ring is already halfway from 0.2 to
            // the target radius.
            float r = Mathf.Lerp(0.2f, radius, Mathf.Sqrt(t));   // expands quickly, settles
            for (int i = 0; i <= Segments; i++)
            {
                float a = i * Mathf.PI * 2f / Segments;
                lr.SetPosition(i, new Vector3(Mathf.Cos(a) * r, Mathf.Sin(a) * r, 0f));
            }
            // Alpha fades linearly to zero as the ring's life runs out.
            Color c = new Color(color.r, color.g, color.b, color.a * (1f - t));
            lr.startColor = c;
            lr.endColor = c;
        }
    }
}
