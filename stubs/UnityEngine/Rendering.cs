// Part of the plain stand-in for Unity's engine (UnityEngine), written for this project from the
// documented behaviour; it is not Unity's code. Camera (orthographic), renderers and blank art assets.
using System;

namespace UnityEngine
{
    /// <summary>An orthographic camera looking along +z from its transform's position (rotation ignored).</summary>
    public sealed class Camera : Behaviour
    {
        const float nearClip = 0.3f;
        public float orthographicSize { get; set; } = 5f;
        /// <summary>Viewport rect, 0..1 of the screen.</summary>
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        /// <summary>The first enabled camera on an active object named "Main Camera", else the first enabled camera on an active object.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Component c in Engine.components)
                {
                    Camera cam = c as Camera;
                    if (cam == null || cam.destroyed || !cam.enabled || !cam.gameObject.activeInHierarchy) continue;
                    if (cam.gameObject.name == "Main Camera") return cam;
                    if (first == null) first = cam;
                }
                return first;
            }
        }

        void Pixels(out float px, out float py, out float pw, out float ph, out float hw, out float hh)
        {
            Rect r = rect;
            px = r.x * Screen.width; py = r.y * Screen.height;
            pw = Math.Max(1f, r.width * Screen.width); ph = Math.Max(1f, r.height * Screen.height);
            hh = orthographicSize; hw = hh * pw / ph;
        }
        /// <summary>Screen pixels (z = distance from the camera) to world.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float px, py, pw, ph, hw, hh;
            Pixels(out px, out py, out pw, out ph, out hw, out hh);
            Vector3 c = transform.position;
            return new Vector3(c.x + ((p.x - px) / pw * 2f - 1f) * hw, c.y + ((p.y - py) / ph * 2f - 1f) * hh, c.z + p.z);
        }
        /// <summary>World to screen pixels; z = distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            float px, py, pw, ph, hw, hh;
            Pixels(out px, out py, out pw, out ph, out hw, out hh);
            Vector3 c = transform.position;
            return new Vector3(px + ((w.x - c.x) / hw + 1f) / 2f * pw, py + ((w.y - c.y) / hh + 1f) / 2f * ph, w.z - c.z);
        }
        /// <summary>A ray from the near plane along +z through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClip)), Vector3.forward);
        }
        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            Camera s = (Camera)src; orthographicSize = s.orthographicSize; rect = s.rect;
        }
    }

    public class Renderer : Component
    {
        Material _material;
        bool ownMaterial;
        public bool enabled { get; set; } = true;
        /// <summary>The renderer's material (a blank one of its own until one is assigned).</summary>
        public Material material
        {
            get { if (_material == null) { _material = new Material(); ownMaterial = true; } return _material; }
            set { _material = value; ownMaterial = false; }
        }
        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            Renderer s = (Renderer)src;
            enabled = s.enabled;
            if (s._material != null)
            {
                if (s.ownMaterial) { _material = new Material(); _material.color = s._material.color; ownMaterial = true; }
                else _material = s._material;
            }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            base.CopyFrom(src, map);
            SpriteRenderer s = (SpriteRenderer)src; sprite = s.sprite; color = s.color;
        }
    }

    /// <summary>Blank placeholder art.</summary>
    public sealed class Sprite : Object
    {
        Sprite() { }
        public static Sprite Create(string name) { Sprite s = new Sprite(); s.name = name; return s; }
    }

    public class Texture : Object { }

    public enum TextureFormat { RGB24 = 3 }

    /// <summary>Blank placeholder texture; pixels are not kept.</summary>
    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { }
        public void SetPixel(int x, int y, Color color) { }
        public void Apply() { }
    }

    public sealed class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Material() { }
    }

    public sealed class Font : Object
    {
        public Font() { }
    }
}
