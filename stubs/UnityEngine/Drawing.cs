// Plain stand-in for the engine's drawing classes (UnityEngine), not the engine itself: they hold
// their values and draw nothing. The console is the screen: a TextMesh prints its text when set,
// and Loop.Visible lists the canvases, images, texts, sprites and lines that are showing.
using System;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 }
    public enum TextAnchor { MiddleCenter }
    public enum TextAlignment { Center }
    public enum FontStyle { Bold }
    public enum RenderMode { ScreenSpaceOverlay }

    public class Texture2D : Object
    {
        private readonly Color[] pixels;
        public readonly int width, height;

        /// <summary>
        /// Format and mipChain are ignored and Apply is empty here, whereas Unity's Apply uploads
        /// the set pixels to the GPU.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        /// <summary>
        /// This stub ignores pivot and pixelsPerUnit, which Unity stores on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
            => new Sprite { texture = texture, rect = rect, name = "Sprite" };
    }

    public class Shader : Object
    {
        /// <summary>
        /// This stub always returns a new shader with the given name, while Unity returns null for
        /// a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public readonly Shader shader;
        public Material(Shader shader) { this.shader = shader; }
    }

    public class Font : Object
    {
        public Material material = new Material(Shader.Find("Font"));
    }

    public static class Resources
    {
        public static T GetBuiltinResource<T>(string path) where T : Object, new() => new T { name = path };
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        private string shown;
        public bool richText;
        public Font font;
        public int fontSize;
        public float characterSize;
        public TextAnchor anchor;
        public TextAlignment alignment;
        public FontStyle fontStyle;
        public Color color;

        /// <summary>Setting the text prints it, so each popup is read as it appears.</summary>
        public string text
        {
            get => shown;
            set { shown = value; Console.WriteLine($"[screen] \"{value}\" at {transform.position}"); }
        }

        internal override string Shown => $"\"{shown}\"";
    }

    public class Renderer : Component
    {
        public Material material;
        public int sortingOrder;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        internal override string Shown => $"sprite {color}";
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] points = new Vector3[0];
        public bool useWorldSpace;
        public float widthMultiplier;
        public Color startColor, endColor;

        public int positionCount
        {
            get => points.Length;
            set => Array.Resize(ref points, value);
        }

        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        internal override string Shown => $"line of {points.Length} points, {startColor}";
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public int sortingOrder;
        internal override string Shown => "canvas";
    }

    public class RectTransform : Component
    {
        public Vector2 anchorMin, anchorMax, pivot, sizeDelta, anchoredPosition;
    }
}
