// Stand-in for the Unity engine's rendering and audio components: plain data, nothing drawn or
// heard. Audio keeps a play position so that isPlaying and GetSpectrumData work.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Font : Object { }
    public class Material : Object { }
    public class RenderTexture : Object { }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        readonly Dictionary<int, Vector3> points = new Dictionary<int, Vector3>();
        public void SetPosition(int index, Vector3 position) => points[index] = position;
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; } = true;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float aspect = 16f / 9f;
        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }
    }

    public static class Graphics
    {
        /// <summary>Stand-in only: the material of the last Blit.</summary>
        public static Material lastMaterial;
        /// <summary>
        /// Nothing is drawn into dest, unlike Unity, which renders source into dest through the
        /// material.
        /// </summary>
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat) => lastMaterial = mat;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public class GUIStyleState { public Color textColor; }
    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }
    public static class GUI
    {
        /// <summary>Stand-in only: the text of the last label drawn.</summary>
        public static string lastLabel;
        public static void Label(Rect position, string text, GUIStyle style) => lastLabel = text;
    }

    /// <summary>Editor drawing: nothing.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

    public class AudioClip : Object
    {
        float[] data = new float[0];
        public int samples => data.Length / Math.Max(1, channels);
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length => samples / (float)frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        public bool SetData(float[] values, int offsetSamples) { Array.Copy(values, 0, data, offsetSamples * channels, Math.Min(values.Length, data.Length - offsetSamples * channels)); return true; }
        public bool GetData(float[] values, int offsetSamples)
        {
            for (int i = 0; i < values.Length; i++) { int j = offsetSamples * channels + i; values[i] = j < data.Length ? data[j] : 0f; }
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        AudioClip playing;
        float startedAt;

        float Position => Time.realtimeSinceStartup - startedAt;
        /// <summary>True while a clip of non-zero length plays; a looped clip plays until stopped.</summary>
        public bool isPlaying => playing != null && playing.length > 0 && (loop && playing == clip || Position < playing.length);

        public void Play() { playing = clip; startedAt = Time.realtimeSinceStartup; }
        /// <summary>
        /// The one-shot clip replaces whatever is playing, unlike Unity, which mixes it over the
        /// current clip without stopping that clip.
        /// </summary>
        public void PlayOneShot(AudioClip c) { if (c == null) return; playing = c; startedAt = Time.realtimeSinceStartup; }
        public void Stop() => playing = null;

        /// <summary>Magnitudes of a plain DFT of 2n samples of the playing clip at its play position, times the volume.</summary>
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            // The channel and window arguments are ignored and any array length is accepted,
            // unlike Unity, which applies the window and needs a power of two from 64 to 8192.
            Array.Clear(samples, 0, samples.Length);
            if (!isPlaying) return;
            int n = samples.Length, m = 2 * n;
            var x = new float[m];
            int pos = (int)(Position * playing.frequency);
            if (loop && playing.samples > 0) pos %= playing.samples;
            playing.GetData(x, pos);
            for (int k = 0; k < n; k++)
            {
                double re = 0, im = 0;
                for (int t = 0; t < m; t++) { double a = 2 * Math.PI * k * t / m; re += x[t] * Math.Cos(a); im -= x[t] * Math.Sin(a); }
                samples[k] = (float)(Math.Sqrt(re * re + im * im) / n) * volume;
            }
        }
    }

    /// <summary>A finished download: files are not fetched, the clip is silent.</summary>
    public class WWW : YieldInstruction
    {
        public readonly string url;
        public WWW(string url) { this.url = url; }
        public bool isDone => true;
        public AudioClip GetAudioClip(bool threeD, bool stream) => AudioClip.Create(url, 0, 1, 44100, false);
    }
}
