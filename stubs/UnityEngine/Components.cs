// A plain stand-in for the Unity engine: rendering, particle, text, light, audio and animation
// components as plain holders of what the game's scripts set, so a host can show it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Material : Object
    {
        public Texture mainTexture;
        private Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material() { }
        public Material(Material source) { mainTexture = source.mainTexture; colors = new Dictionary<string, Color>(source.colors); }

        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
        public Color GetColor(string propertyName) { Color c; colors.TryGetValue(propertyName, out c); return c; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        private Material instance;

        /// <summary>The renderer's own material, made on first use and copied with its object.</summary>
        public Material material
        {
            get { return instance ?? (instance = new Material()); }
            set { instance = value; }
        }

        internal override Component CopyTo(GameObject clone)
        {
            Renderer r = (Renderer)base.CopyTo(clone);
            r.instance = new Material(material);
            return r;
        }
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[0];
        public Color startColor, endColor;

        public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public class Projector : Behaviour { }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    /// <summary>Counts the particles it is asked to emit.</summary>
    public class ParticleEmitter : Component
    {
        public int emitted;

        public void Emit(int count) { emitted += count; }
        public void Emit(Vector3 position, Vector3 velocity, float size, float energy, Color color) { emitted++; }
    }

    public class AudioClip : Object { }

    public enum AudioRolloffMode { Logarithmic, Linear }

    /// <summary>Keeps what it plays, with the volume of the last one-shot, in place of a speaker.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public AudioRolloffMode rolloffMode;
        public float maxDistance = 500;
        public bool isPlaying;
        public List<AudioClip> played = new List<AudioClip>();
        public float lastOneShotVolume;

        public void Play() { isPlaying = true; played.Add(clip); }
        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            played.Add(oneShot);
            lastOneShotVolume = volumeScale;
        }
    }

    public class AnimationState
    {
        public float speed = 1;
    }

    /// <summary>A state per clip name, made on first use; Play and CrossFade set the playing clip.</summary>
    public class Animation : Behaviour
    {
        private Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public string playing;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!states.TryGetValue(name, out state)) states[name] = state = new AnimationState();
                return state;
            }
        }

        public void Play(string animation) { playing = animation; }
        public void CrossFade(string animation, float fadeLength) { playing = animation; }
        public bool IsPlaying(string animation) { return playing == animation; }
    }
}
