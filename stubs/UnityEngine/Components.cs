// Stands in for Unity 4's rendering, animation, audio, physics and camera components and assets (UnityEngine).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        // Every shader name resolves: no shader is compiled here.
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Material(Shader shader) { this.shader = shader; }
        // No shader runs here, so a shader property has nothing to change.
        public void SetFloat(string propertyName, float value) { }
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class AudioClip : Object { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class Renderer : Component
    {
        Material mat;
        // A renderer without assigned art draws with a plain default material.
        public Material material { get => mat ??= new Material(Shader.Find("Diffuse")); set => mat = value; }
    }

    public class MeshRenderer : Renderer { }

    public class AnimationState
    {
        public float speed = 1f;
        public float normalizedTime;
    }

    // Legacy animation. No clip data exists here, so every clip lasts ClipLength seconds of scaled time;
    // Play() runs the first clip the code named, from its normalizedTime in the direction of its speed.
    public class Animation : Behaviour
    {
        const float ClipLength = 1f;
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        AnimationState first;
        float endTime = float.NegativeInfinity;

        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out var s)) { states[name] = s = new AnimationState(); first ??= s; }
                return s;
            }
        }

        public bool isPlaying => Time.time < endTime;

        public void Play()
        {
            if (first == null) return;
            float left = first.speed >= 0 ? 1f - first.normalizedTime : first.normalizedTime;
            endTime = first.speed == 0 ? float.PositiveInfinity : Time.time + left * ClipLength / Mathf.Abs(first.speed);
        }

        public void Stop() { endTime = float.NegativeInfinity; }
    }

    // Holds what is asked of it; no sound is played here.
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public class Rigidbody : Component
    {
        // No physics world runs here: the body never moves, so there is nothing to put to sleep.
        public void Sleep() { }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
    }

    // A perspective camera with a 60 degree vertical field of view over the whole screen.
    public class Camera : Behaviour
    {
        const float FieldOfView = 60f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.AllGameObjects())
                    foreach (Camera c in go.GetComponents<Camera>())
                        if (c.enabled && go.activeInHierarchy) return c;
                return null;
            }
        }

        static float Focal => Screen.height / (2f * (float)System.Math.Tan(FieldOfView * 0.5f * Mathf.Deg2Rad));

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(Screen.width / 2f + Focal * l.x / l.z, Screen.height / 2f + Focal * l.y / l.z, l.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 d = new Vector3((position.x - Screen.width / 2f) / Focal, (position.y - Screen.height / 2f) / Focal, 1f);
            return new Ray(transform.position, transform.rotation * d);
        }
    }
}
