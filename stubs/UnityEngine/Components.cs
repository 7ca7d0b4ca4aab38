// Stands in for the engine's built-in components and assets: they hold the values set on them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        bool m_sleeping;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        /// <summary>
        /// Velocity changes at once here, whereas Unity stores the force and applies it in the next
        /// physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float dt = Engine.Step * Time.timeScale;
            velocity += mode switch { ForceMode.Force => force * dt / mass, ForceMode.Acceleration => force * dt, ForceMode.Impulse => force / mass, _ => force };
            m_sleeping = false;
        }
        /// <summary>
        /// Torque is divided by mass here, while Unity divides it by the body's inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 torque) { angularVelocity += torque * (Engine.Step * Time.timeScale / mass); m_sleeping = false; }
        public void AddExplosionForce(float force, Vector3 position, float radius)
        {
            Vector3 d = transform.position - position;
            float m = d.magnitude;
            if (m < radius) AddForce(d.normalized * force * (1 - m / radius));
        }
        public void Sleep() { m_sleeping = true; velocity = angularVelocity = Vector3.zero; }
        public void WakeUp() => m_sleeping = false;
        /// <summary>
        /// Only gravity and velocity move the body: nothing collides and no drag applies, unlike
        /// Unity's physics.
        /// </summary>
        internal void Step(float dt)
        {
            if (isKinematic || m_sleeping) return;
            if (useGravity) velocity += Physics.gravity * dt;
            transform.position += velocity * dt;
            if (angularVelocity != Vector3.zero) transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        // No colliders are simulated: a ray hits the object the host names as under the mouse, if its
        // collider is on and it is active; else nothing.
        internal static GameObject underMouse;
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            Collider c = underMouse != null && underMouse.activeInHierarchy ? underMouse.GetComponent<Collider>() : null;
            hitInfo = new RaycastHit { collider = c != null && c.enabled ? c : null };
            return hitInfo.collider != null;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Always reports no hit, unlike Unity, which tests the ray against this collider.
        /// </summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
    }
    public class SphereCollider : Collider { public float radius { get; set; } = 0.5f; }

    // The host builds one for the OnCollision* message it delivers.
    public class Collision
    {
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
        public Collision(GameObject other) { gameObject = other; }
    }

    public class Renderer : Component
    {
        Material m_instance;
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
        public Material material
        {
            get { if (m_instance == null || m_instance != sharedMaterial) sharedMaterial = m_instance = sharedMaterial == null ? new Material() : new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" }; return m_instance; }
            set => sharedMaterial = m_instance = value;
        }
        public bool isVisible => enabled && gameObject.activeInHierarchy;
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Texture : Object { }
    public enum TextureFormat { DXT5 = 12 }
    public class Texture2D : Texture
    {
        /// <summary>
        /// All arguments are ignored, while Unity allocates a texture of that size and format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.DXT5, bool mipmap = false) { }
    }
    public class Sprite : Object { }
    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Material() { }
        public Material(Material source) { color = source.color; mainTexture = source.mainTexture; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public static Camera main
        {
            get
            {
                foreach (var g in Engine.objects)
                    if (g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }
        public Ray ScreenPointToRay(Vector3 p)
        {
            // a 1280x720 screen
            float h = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Ray(transform.position, transform.rotation * new Vector3((p.x / 640f - 1) * h * 16f / 9f, (p.y / 360f - 1) * h, 1));
        }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// A clip lasts 120 seconds unless set, while Unity's length is read-only and comes from
        /// the audio data.
        /// </summary>
        public float length { get; set; } = 120f;
    }

    // Nothing sounds; a clip "plays" for its length of real time.
    public class AudioSource : Behaviour
    {
        double m_end = -1;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying => m_end >= Engine.realtime;
        public void Play() => m_end = clip != null ? Engine.realtime + clip.length : -1;
        public void Stop() => m_end = -1;
        /// <summary>
        /// Pause clears playback just as Stop does, while Unity keeps the position so playback can
        /// resume.
        /// </summary>
        public void Pause() => m_end = -1;
    }
    public class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
        public static float volume { get; set; } = 1f;
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class AnimationState
    {
        public string name { get; internal set; }
        public float speed { get; set; } = 1f;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
        public string playing { get; private set; }
        public AnimationState this[string name] => m_states.TryGetValue(name, out var s) ? s : m_states[name] = new AnimationState { name = name };
        public void CrossFade(string animation, float fadeLength = 0.3f) => playing = animation;
        public bool Play(string animation) { playing = animation; return true; }
    }

    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetBool(string name, bool value) => parameters[name] = value;
    }

    public class LineRenderer : Renderer
    {
        internal readonly Dictionary<int, Vector3> positions = new Dictionary<int, Vector3>();
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }
    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
    }
}
