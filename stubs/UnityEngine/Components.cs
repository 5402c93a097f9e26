// Stand-in for the Unity engine (not the engine itself): its built-in components as stored state, a plain
// orthographic camera and box-only ray and sphere queries; nothing is drawn, played or simulated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public float depth;
        public float orthographicSize = 5f;
        public bool allowHDR, allowMSAA;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }
        /// <summary>
        /// Always orthographic here; a Unity camera is perspective unless orthographic is set.
        /// </summary>
        float PerPixel { get { return 2f * orthographicSize / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 p)
        {
            var origin = transform.position + transform.right * ((p.x - Screen.width / 2f) * PerPixel) + transform.up * ((p.y - Screen.height / 2f) * PerPixel);
            return new Ray(origin, transform.forward);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var d = p - transform.position;
            return new Vector3(Vector3.Dot(d, transform.right) / PerPixel + Screen.width / 2f, Vector3.Dot(d, transform.up) / PerPixel + Screen.height / 2f, Vector3.Dot(d, transform.forward));
        }
    }

    /// <summary>The axis-aligned box of its transform's world position and lossy scale.</summary>
    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public bool isKinematic, useGravity = true;
        public float mass = 1f;
        public Vector3 velocity, angularVelocity;

        /// <summary>
        /// Velocity changes at once here, without Unity's physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += Change(force, mode); }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { angularVelocity += Change(torque, mode); }
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            var d = transform.position - (position - Vector3.up * upwardsModifier);
            if (d.magnitude <= radius) AddForce(d.normalized * force * (1f - d.magnitude / radius), mode);
        }
        public void MovePosition(Vector3 position) { transform.position = position; }

        Vector3 Change(Vector3 f, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.VelocityChange: return f;
                case ForceMode.Impulse: return f / mass;
                case ForceMode.Acceleration: return f * Time.deltaTime;
                default: return f * Time.deltaTime / mass;
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform { get { return collider.transform; } }
    }

    public struct LayerMask
    {
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "tokens", "fields", "cursor" };
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(layers, layerName); }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (var c in Colliders(layerMask))
            {
                Vector3 min, max;
                Box(c, out min, out max);
                float near = 0, far = maxDistance;
                bool hit = true;
                for (int i = 0; i < 3 && hit; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i];
                    if (Math.Abs(d) < 1e-9f) { hit = o >= min[i] && o <= max[i]; continue; }
                    float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    hit = near <= far;
                }
                if (hit && (!found || near < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { collider = c, point = ray.origin + ray.direction * near, distance = near };
                }
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Colliders(layerMask).Where(c =>
            {
                Vector3 min, max;
                Box(c, out min, out max);
                var closest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                return Vector3.Distance(closest, position) <= radius;
            }).ToArray();
        }

        static IEnumerable<Collider> Colliders(int layerMask)
        {
            return Host.Live(typeof(Collider)).Cast<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        static void Box(Collider c, out Vector3 min, out Vector3 max)
        {
            var s = c.transform.lossyScale;
            var half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2f;
            min = c.transform.position - half;
            max = c.transform.position + half;
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader here, even for an unknown name, where Unity returns null.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        [NonSerialized] readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors);
        }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.white; }
    }

    public class Renderer : Behaviour
    {
        public Material sharedMaterial;
        [NonSerialized] bool own;
        /// <summary>The renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!own && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial); own = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; own = false; }
        }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] public readonly List<int> triggers = new List<int>();
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public static int StringToHash(string name) { return name.Aggregate(17, (h, c) => h * 31 + c); }
        public void SetTrigger(int id) { triggers.Add(id); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        /// <summary>What it played: the clip, the volume and the pitch.</summary>
        [NonSerialized] public readonly List<Tuple<AudioClip, float, float>> played = new List<Tuple<AudioClip, float, float>>();
        public void Play() { played.Add(Tuple.Create(clip, volume, pitch)); }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { played.Add(Tuple.Create(clip, volume * volumeScale, pitch)); }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;
        public Vector2[] uv, uv2;
    }

    public class RenderTexture : Object { }

    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
