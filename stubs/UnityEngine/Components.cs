// Stand-in for the Unity engine's scene components and assets (Unity is not rebuilt): Animator, AudioSource,
// ParticleSystem, LineRenderer, renderers and colliders keep what is set on them; art (Sprite, AudioClip, Material,
// Mesh, Texture) is a blank placeholder with a name; Camera.main always exists; Physics rays and sphere overlaps
// meet enabled box and sphere colliders (nothing else of physics).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Scene components and assets that mostly keep what is set on them. Camera.main and the
    /// Physics queries search the objects listed by Engine.FindObjects. Only Raycast with a layer
    /// mask and hitInfo, and OverlapSphere with a layer mask, test colliders, and they meet only
    /// enabled box and sphere colliders in active objects.
    /// </summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
        /// <summary>
        /// Always 100 by 100 here, whatever the sprite; in Unity it is the sprite's own rectangle.
        /// </summary>
        public Rect rect => new Rect(0f, 0f, 100f, 100f);
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        internal Texture2D()
        {
        }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
    }

    public class Mesh : Object
    {
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class Font : Object
    {
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }
        public int fullPathHash => shortNameHash;
        public float normalizedTime { get; internal set; }
        public float length => 1f;
        public bool IsName(string name) { return Animator.StringToHash(name) == shortNameHash; }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> _ints = new Dictionary<int, int>();
        private readonly HashSet<int> _triggers = new HashSet<int>();
        private AnimatorStateInfo _state;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        public static int StringToHash(string name)
        {
            // FNV-1a: the same number for the same name in every run.
            var hash = 2166136261u;
            foreach (var ch in name ?? string.Empty)
            {
                hash = (hash ^ ch) * 16777619u;
            }

            return (int)hash;
        }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { _bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return _bools.TryGetValue(id, out var v) && v; }
        public void SetFloat(string name, float value) { _floats[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { _floats[id] = value; }
        public float GetFloat(string name) { return _floats.TryGetValue(StringToHash(name), out var v) ? v : 0f; }
        public void SetInteger(string name, int value) { _ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { _ints[id] = value; }
        public int GetInteger(string name) { return _ints.TryGetValue(StringToHash(name), out var v) ? v : 0; }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        /// <summary>
        /// A trigger stays set until ResetTrigger, as nothing here uses it; Unity clears a trigger
        /// when a transition consumes it.
        /// </summary>
        public void SetTrigger(int id) { _triggers.Add(id); }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { _triggers.Remove(id); }
        public void Play(string stateName) { Play(StringToHash(stateName), -1, 0f); }
        public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, 0f); }

        /// <summary>
        /// Only records the hash and time for GetCurrentAnimatorStateInfo; the layer is ignored and
        /// no clip plays.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            _state.shortNameHash = stateNameHash;
            _state.normalizedTime = normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return _state; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        public float time { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        /// <summary>
        /// Sets isPlaying even with no clip, where Unity's stays false.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = clip != null; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Also true after Pause; in Unity a paused system is neither playing nor stopped.
        /// </summary>
        public bool isStopped => !isPlaying;

        public void Play() { Play(true); }
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void Clear() { }
        public void Emit(int count) { }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
        /// <summary>
        /// Same object as material here, while Unity's material getter gives this renderer its own
        /// copy.
        /// </summary>
        public Material sharedMaterial { get => material; set => material = value; }
        public Material[] materials { get; set; } = new Material[0];
        public Material[] sharedMaterials { get => materials; set => materials = value; }
        public int sortingOrder { get; set; }
        public bool isVisible => enabled && gameObject.activeInHierarchy;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[2];

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public bool useWorldSpace { get; set; } = true;

        public int positionCount
        {
            get => _positions.Length;
            set => Array.Resize(ref _positions, Math.Max(0, value));
        }

        public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
        public Vector3 GetPosition(int index) { return _positions[index]; }
        /// <summary>
        /// Takes the whole array, so positionCount becomes its length; Unity copies into the
        /// current positions and keeps positionCount.
        /// </summary>
        public void SetPositions(Vector3[] positions) { _positions = (Vector3[])positions.Clone(); }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
        public Mesh sharedMesh { get => mesh; set => mesh = value; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center { get; set; }
        public Vector3 size { get => m_Size; set => m_Size = value; }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] private float m_Radius = 0.5f;

        public Vector3 center { get; set; }
        public float radius { get => m_Radius; set => m_Radius = value; }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public void AddForce(Vector3 force) { }
        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Creates a tagged camera when no enabled one is found; Unity returns null.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (var o in Engine.FindObjects(typeof(Camera)))
                {
                    var camera = (Camera)o;
                    if (camera.enabled && camera.CompareTag("MainCamera")) return camera;
                }

                var go = new GameObject("Main Camera");
                go.tag = "MainCamera";
                return go.AddComponent<Camera>();
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;

        /// <summary>
        /// Ignores the screen point: the ray always runs from the camera along its forward axis.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            return new Ray(transform.position, transform.forward);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, Vector3.Distance(position, transform.position));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.forward * position.z;
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;

        public static void ForceUpdateCanvases()
        {
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        /// <summary>
        /// Overloads that just return false find nothing, even where Unity would report a hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction) { return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { hitInfo = default; return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        /// <summary>
        /// Always misses, unlike the Ray overload with the same arguments.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default;
            return false;
        }

        public static bool Raycast(Ray ray) { return false; }
        public static bool Raycast(Ray ray, float maxDistance) { return false; }
        public static bool Raycast(Ray ray, float maxDistance, int layerMask) { return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default; return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
        }

        /// <summary>The nearest enabled box or sphere collider on the layers of the mask that the ray meets
        /// within maxDistance (triggers too, unless Ignore).</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default;
            var found = false;
            foreach (var o in Engine.FindObjects(typeof(Collider)))
            {
                var collider = (Collider)o;
                if (!Meets(collider, layerMask) || collider.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore)
                {
                    continue;
                }

                var distance = Distance(collider, ray);
                if (distance >= 0f && distance <= maxDistance && (!found || distance < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { collider = collider, distance = distance, point = ray.GetPoint(distance) };
                }
            }

            return found;
        }

        private static float Distance(Collider collider, Ray ray)
        {
            var t = collider.transform;
            if (collider is SphereCollider sphere)
            {
                var radius = Bound(sphere);
                var toCenter = t.TransformPoint(sphere.center) - ray.origin;
                var along = Vector3.Dot(toCenter, ray.direction);
                var miss = toCenter.sqrMagnitude - along * along - radius * radius;
                // A ray that starts inside gets distance 0 and a hit, as does one inside a box;
                // Unity's raycasts miss a collider they start inside.
                return miss > 0f ? -1f : Mathf.Max(0f, along - Mathf.Sqrt(-miss));
            }

            if (!(collider is BoxCollider box))
            {
                return -1f;
            }

            // The slabs of the box in its own space, where the ray is stretched as the scale shrinks it.
            var origin = t.InverseTransformPoint(ray.origin);
            var direction = t.InverseTransformPoint(ray.origin + ray.direction) - origin;
            var near = 0f;
            var far = float.MaxValue;
            for (var axis = 0; axis < 3; axis++)
            {
                var min = At(box.center, axis) - At(box.size, axis) * 0.5f;
                var max = At(box.center, axis) + At(box.size, axis) * 0.5f;
                if (Mathf.Abs(At(direction, axis)) < 1e-6f)
                {
                    if (At(origin, axis) < min || At(origin, axis) > max) return -1f;
                    continue;
                }

                var t1 = (min - At(origin, axis)) / At(direction, axis);
                var t2 = (max - At(origin, axis)) / At(direction, axis);
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
                if (near > far) return -1f;
            }

            return near;
        }

        private static float At(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }
        /// <summary>
        /// Always empty, unlike the overload with a layer mask.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius) { return new Collider[0]; }
        /// <summary>The enabled box and sphere colliders on the layers of the mask whose bounding sphere meets this one.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Engine.FindObjects(typeof(Collider)).Cast<Collider>().Where(c => Meets(c, layerMask)).Where(c =>
            {
                var bound = Bound(c);
                // Compares the distance between transform positions with the summed radii, so a
                // box counts as its surrounding sphere and a collider center offset is ignored.
                return bound >= 0f && Vector3.Distance(c.transform.position, position) <= radius + bound;
            }).ToArray();
        }

        /// <summary>Enabled, in an active object and on one of the mask's layers.</summary>
        private static bool Meets(Collider collider, int layerMask)
        {
            return collider.enabled && collider.gameObject.activeInHierarchy && (layerMask & (1 << collider.gameObject.layer)) != 0;
        }

        /// <summary>The scaled radius of a sphere collider, or of the sphere around a box; -1 for other colliders.</summary>
        private static float Bound(Collider collider)
        {
            var s = collider.transform.lossyScale;
            var scale = Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            if (collider is SphereCollider sphere) return sphere.radius * scale;
            return collider is BoxCollider box ? box.size.magnitude * 0.5f * scale : -1f;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return new Collider[0];
        }
    }
}
