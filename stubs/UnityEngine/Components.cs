// Stand-in for Unity's built-in components and assets: rendering (Shader, Material, Renderer, Sprite,
// Font; nothing is drawn), physics (Collider, Rigidbody), audio, particles and the Animator. Sounds
// and effects print a line instead of playing.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly List<string> properties = new List<string>();

        /// <summary>Makes a shader that Find then knows; "Standard" is built in.</summary>
        public Shader(string name)
        {
            this.name = name;
            shaders[name] = this;
        }
        static Shader() { new Shader("Standard"); }

        public static Shader Find(string name) { return shaders.TryGetValue(name, out var s) ? s : null; }
        public static int PropertyToID(string name)
        {
            if (!properties.Contains(name)) properties.Add(name);
            return properties.IndexOf(name);
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public Shader shader { get; }
        public Color color { get; set; } = Color.white;

        public Material(Shader shader) { this.shader = shader; name = shader.name; }
        public Material(Material source) : this(source.shader)
        {
            name = source.name;
            color = source.color;
            foreach (var pair in source.floats) floats[pair.Key] = pair.Value;
        }

        public void SetFloat(int nameID, float value) { floats[nameID] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(Shader.PropertyToID(name), out var v) ? v : 0; }
    }

    public class Renderer : Component
    {
        Material own;
        public Material sharedMaterial { get; set; } = new Material(Shader.Find("Standard"));
        // The renderer's own copy, made on first read.
        public Material material { get { return own ?? (own = sharedMaterial = new Material(sharedMaterial)); } }
    }

    public class MeshRenderer : Renderer { }

    public class Sprite : Object { }

    public class Font : Object { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider { }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1;
        public bool isKinematic { get; set; }
        public float maxAngularVelocity { get; set; } = 7;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }

        static Vector3 Change(Vector3 v, ForceMode mode, float mass)
        {
            switch (mode)
            {
                case ForceMode.Force: return v * (Time.deltaTime / mass);
                case ForceMode.Acceleration: return v * Time.deltaTime;
                case ForceMode.Impulse: return v * (1 / mass);
                default: return v;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += Change(force, mode, mass); }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            var spin = angularVelocity + Change(torque, mode, mass);
            angularVelocity = spin.magnitude > maxAngularVelocity ? spin * (maxAngularVelocity / spin.magnitude) : spin;
        }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.rotation * torque, mode); }

        internal void Step(float dt)
        {
            if (!isKinematic) transform.position += velocity * dt;
        }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        public bool isPlaying { get { return playing && isActiveAndEnabled; } }
        public override bool enabled
        {
            get { return base.enabled; }
            set { base.enabled = value; if (!value) playing = false; }
        }
        public void Play()
        {
            if (!isActiveAndEnabled) return;
            playing = true;
            Debug.Log("sound: " + name);
        }
        public void Stop() { playing = false; }
    }

    public class ParticleSystem : Component
    {
        public void Play() { Debug.Log("effect: " + name); }
    }

    public class Animator : Behaviour
    {
        public void Rebind() { }
    }

    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour : ScriptableObject
    {
        /// <summary>The Animator's call as a state is entered.</summary>
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}

namespace UnityEngine.Rendering
{
    // MaterialFactory imports this namespace; this is the one type the stand-in holds in it.
    public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine.PostProcessing
{
    /// <summary>Replacement of the post-processing package's helper that MaterialFactory calls.</summary>
    public static class GraphicsUtils
    {
        // Destroys at once outside play, else as Object.Destroy.
        public static void Destroy(Object obj)
        {
            if (Application.isPlaying) Object.Destroy(obj);
            else Object.DestroyImmediate(obj);
        }
    }
}
