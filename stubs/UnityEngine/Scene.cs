// Stand-in for Unity's scene components and assets (no Unity here): camera rays, a sphere
// collider, renderers and materials, textures with a real pixel buffer, curves and gradients,
// scrubbed animations that move a transform, audio that the stand-in speaker prints, and Canvas.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity components replaced by simple maths: ScreenPointToRay here starts its ray at the
    /// camera position, while Unity's starts on the near clip plane.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        /// <summary>A ray from the camera through a screen point, from its pose and vertical field of view.</summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            float half = Screen.height / 2f, tan = Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2);
            Vector3 local = new Vector3((p.x - Screen.width / 2f) / half * tan, (p.y - half) / half * tan, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    /// <summary>
    /// Every collider, MeshCollider included, is hit as a sphere of radius half its lossy x scale,
    /// whatever its mesh, where Unity tests the collider's real shape.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        /// <summary>A plain shape: a sphere around the object, half its scale across.</summary>
        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            float r = transform.lossyScale.x / 2;
            Vector3 oc = ray.origin - transform.position;
            float b = Vector3.Dot(oc, ray.direction), c = Vector3.Dot(oc, oc) - r * r, disc = b * b - c;
            if (!enabled || disc < 0) return false;
            float d = -b - Mathf.Sqrt(disc);
            if (d < 0 || d > maxDistance) return false;
            hit.distance = d;
            hit.point = ray.GetPoint(d);
            return true;
        }
    }
    public class MeshCollider : Collider { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }
    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Color color = Color.white;
        public Material(string name = "Material") { this.name = name; }
        public void SetTexture(string property, Texture t) { textures[property] = t; }
        public Texture GetTexture(string property) { return textures.TryGetValue(property, out Texture t) ? t : null; }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
    }

    public class Texture : Object { }
    public enum TextureFormat { ARGB32, RGBA32, RGB24 }
    public enum FilterMode { Point, Bilinear, Trilinear }

    /// <summary>A real pixel buffer, rows from the bottom up.</summary>
    public class Texture2D : Texture
    {
        public int width, height;
        public FilterMode filterMode = FilterMode.Bilinear;
        Color[] pixels;
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height;
            pixels = new Color[width * height];
        }
        public void SetPixels(int x, int y, int w, int h, Color[] colors, int miplevel)
        {
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++) pixels[(y + j) * width + x + i] = colors[j * w + i];
        }
        public Color[] GetPixels(int x, int y, int w, int h)
        {
            Color[] block = new Color[w * h];
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++) block[j * w + i] = pixels[(y + j) * width + x + i];
            return block;
        }
        /// <summary>
        /// Apply does nothing here, where Unity uploads the pixels to the GPU; the format and
        /// mipChain arguments are ignored too.
        /// </summary>
        public void Apply() { }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.black, 0), new GradientColorKey(Color.white, 1) };
        /// <summary>Linear blend between the keys around t.</summary>
        public Color Evaluate(float t)
        {
            if (t <= colorKeys[0].time) return colorKeys[0].color;
            for (int i = 1; i < colorKeys.Length; i++)
                if (t <= colorKeys[i].time)
                    return Color.Lerp(colorKeys[i - 1].color, colorKeys[i].color, Mathf.InverseLerp(colorKeys[i - 1].time, colorKeys[i].time, t));
            return colorKeys[colorKeys.Length - 1].color;
        }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        /// <summary>Smooth (ease in and out) between neighbouring keys, flat outside them.</summary>
        public float Evaluate(float t)
        {
            // Unity's Evaluate follows each key's tangents; keys here have none, and every span
            // eases with u*u*(3-2u).
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                {
                    float u = Mathf.InverseLerp(keys[i - 1].time, keys[i].time, t);
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, u * u * (3 - 2 * u));
                }
            return keys[keys.Length - 1].value;
        }
    }

    /// <summary>A clip moves one transform from one local position to another over normalizedTime 0..1.</summary>
    public class AnimationState
    {
        public string name;
        public float speed = 1;
        public Transform target;
        public Vector3 from, to;
        float time;
        public float normalizedTime
        {
            get { return time; }
            set { time = value; if (target != null) target.localPosition = Vector3.Lerp(from, to, value); }
        }
    }

    /// <summary>
    /// Nothing advances a state over time, unlike Unity: Play only records the name, and the target
    /// moves only when normalizedTime is set.
    /// </summary>
    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> clips = new Dictionary<string, AnimationState>();
        public string playing;
        public void AddClip(string clipName, Transform target, Vector3 from, Vector3 to)
        {
            clips[clipName] = new AnimationState { name = clipName, target = target, from = from, to = to };
        }
        public bool Play(string clipName) { if (!clips.ContainsKey(clipName)) return false; playing = clipName; return true; }
        public AnimationState this[string clipName] { get { return clips.TryGetValue(clipName, out AnimationState s) ? s : null; } }
    }

    /// <summary>A blank placeholder sound: a name and no samples.</summary>
    public class AudioClip : Object
    {
        public static AudioClip Create(string name) { return new AudioClip { name = name }; }
    }

    /// <summary>The stand-in speaker prints what plays, with its volume.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying;
        public void PlayOneShot(AudioClip c, float volumeScale = 1)
        {
            if (c == null) return;
            Speaker.Say("[sound] " + c.name + " vol " + (volume * volumeScale * AudioListener.volume).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
        }
        public void Play()
        {
            isPlaying = true;
            Speaker.Say("[sound] " + (clip == null ? "" : clip.name) + (loop ? " (loop)" : "") + " vol " + (volume * AudioListener.volume).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
        }
        public void Stop()
        {
            if (isPlaying) Speaker.Say("[sound] " + (clip == null ? "" : clip.name) + " stops");
            isPlaying = false;
        }
    }

    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
        /// <summary>The spectrum of what plays: the placeholder clips are blank, so it is silence.</summary>
        public static void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            // Always all zeros here, where Unity fills samples with the spectrum of the audio
            // playing.
            System.Array.Clear(samples, 0, samples.Length);
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public float scaleFactor = 1;
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
    }
}
