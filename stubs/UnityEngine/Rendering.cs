// Stand-in for the Unity engine: rendering, physics and animation components that keep their values and draw nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }

    /// <summary>Keeps its size; draws nothing, so its pixels are not kept.</summary>
    public class Texture2D : Texture
    {
        private int mWidth;
        private int mHeight;

        public Texture2D() : this(2, 2)
        {
        }

        public Texture2D(int width, int height)
        {
            mWidth = width;
            mHeight = height;
            format = TextureFormat.ARGB32;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
            this.format = format;
        }

        public TextureFormat format { get; private set; }

        public override int width
        {
            get { return mWidth; }
        }

        public override int height
        {
            get { return mHeight; }
        }

        public void SetPixel(int x, int y, Color color)
        {
        }

        public void Apply()
        {
        }

        public bool Resize(int width, int height)
        {
            mWidth = width;
            mHeight = height;
            return true;
        }

        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            this.format = format;
            return Resize(width, height);
        }

        /// <summary>A texture of the picture's size (read from a PNG header); the pixels are not decoded.</summary>
        internal static Texture2D FromImageBytes(byte[] bytes)
        {
            // Only PNG data is recognised; JPEG bytes, which Unity's image loading also reads,
            // fall to the 8x8 case below.
            if (bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == (byte)'P' && bytes[2] == (byte)'N' && bytes[3] == (byte)'G')
            {
                int w = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
                int h = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
                return new Texture2D(w, h);
            }
            // The engine hands back its 8x8 "unreadable picture" texture.
            return new Texture2D(8, 8);
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always gives a new shader with the asked name; Unity returns null when no shader of that
        /// name exists, so here a missing shader is never noticed.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
            name = source.name;
        }

        /// <summary>A material from shader source text: the shader is named by its quoted name.</summary>
        public Material(string contents)
        {
            string name = contents;
            int first = contents.IndexOf('"');
            int second = first >= 0 ? contents.IndexOf('"', first + 1) : -1;
            if (second > first)
            {
                name = contents.Substring(first + 1, second - first - 1);
            }
            shader = new Shader { name = name };
        }

        public Shader shader { get; set; }

        public Color color { get; set; } = Color.white;

        public Texture mainTexture { get; set; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];

        public Vector3[] normals { get; set; } = new Vector3[0];

        public Vector2[] uv { get; set; } = new Vector2[0];

        public int[] triangles { get; set; } = new int[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            normals = new Vector3[0];
            uv = new Vector2[0];
            triangles = new int[0];
        }

        public void RecalculateBounds()
        {
        }

        /// <summary>Normals are not computed: each vertex gets the up normal.</summary>
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[vertices.Length];
            for (int i = 0; i < n.Length; i++)
            {
                n[i] = Vector3.up;
            }
            normals = n;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        /// <summary>
        /// Returns the shared mesh itself (an empty one is made when none is set), so edits made
        /// through mesh also change sharedMesh; Unity instead hands back a copy of a shared mesh on
        /// first access.
        /// </summary>
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null)
                {
                    sharedMesh = new Mesh();
                }
                return sharedMesh;
            }
            set { sharedMesh = value; }
        }
    }

    public class Renderer : Component
    {
        private Material[] mMaterials = new Material[0];

        public bool enabled { get; set; } = true;

        public bool castShadows { get; set; } = true;

        public bool receiveShadows { get; set; } = true;

        public Material sharedMaterial
        {
            get { return mMaterials.Length > 0 ? mMaterials[0] : null; }
            set
            {
                if (mMaterials.Length == 0)
                {
                    mMaterials = new Material[1];
                }
                mMaterials[0] = value;
            }
        }

        /// <summary>
        /// Returns sharedMaterial itself (a new empty material when there is none), so changing it
        /// changes every user of that material; Unity makes a per-renderer copy on first access.
        /// </summary>
        public Material material
        {
            get
            {
                if (sharedMaterial == null)
                {
                    sharedMaterial = new Material();
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get { return mMaterials; }
            set { mMaterials = value ?? new Material[0]; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Rigidbody : Component
    {
        public bool freezeRotation { get; set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }

        public Vector3 normal { get; set; }

        public float distance { get; set; }

        public Collider collider { get; set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    /// <summary>
    /// No physics world: the only thing a ray can hit is the flat ground y = 0 that the blank
    /// terrain stands for (no meshes or colliders are built, so nothing else is hit).
    /// </summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, Mathf.Infinity);
        }

        /// <summary>A ray that goes down from above the ground hits it within distance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            float along = ray.direction.y < 0f ? -ray.origin.y / ray.direction.y : -1f;
            if (along < 0f || along > distance)
            {
                return false;
            }
            hitInfo.point = ray.origin + ray.direction * along;
            hitInfo.normal = Vector3.up;
            hitInfo.distance = along;
            return true;
        }

        /// <summary>
        /// The layer mask is ignored here and in the overload below: the ground is hit whatever
        /// layers are asked for, unlike Unity, which filters hits by layer.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Raycast(ray, out hitInfo, distance);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, distance);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, distance);
        }

        public static bool Raycast(Ray ray, float distance)
        {
            RaycastHit hitInfo;
            return Raycast(ray, out hitInfo, distance);
        }
    }

    /// <summary>A camera with an identity projection: screen coordinates are the camera's local x, y offset by half the screen.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// Also accepts an untagged object named "Main Camera", which Unity does not; the first
        /// match in PlayerLoop.AllObjects order wins.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in PlayerLoop.AllObjects())
                {
                    if (go.activeInHierarchy && (go.tag == "MainCamera" || go.name == "Main Camera"))
                    {
                        Camera c = go.FindComponent(typeof(Camera)) as Camera;
                        if (c != null && c.enabled)
                        {
                            return c;
                        }
                    }
                }
                return null;
            }
        }

        public float depth { get; set; }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            return new Vector3(local.x + Screen.width / 2f, local.y + Screen.height / 2f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.TransformPoint(new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, position.z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.forward);
        }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }

        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        public string name { get; set; }

        public AnimationClip clip { get; set; }

        public WrapMode wrapMode { get; set; }

        public float speed { get; set; } = 1f;

        public float time { get; set; }

        public bool enabled { get; set; }

        public float length
        {
            get { return clip != null ? clip.length : 0f; }
        }
    }

    /// <summary>Keeps its states and what plays; animates nothing.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        private readonly Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>();
        private AnimationClip mClip;

        /// <summary>
        /// On a placeholder object a missing default clip is made up, named after the object, so
        /// Play() succeeds; Unity gives null when no clip is set.
        /// </summary>
        public AnimationClip clip
        {
            get
            {
                if (mClip == null && gameObject != null && gameObject.mPlaceholder)
                {
                    mClip = new AnimationClip { name = gameObject.name };
                }
                return mClip;
            }
            set { mClip = value; }
        }

        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name]
        {
            // A missing state on a placeholder is made up with a new clip of that name, so
            // Play(name) on a placeholder never fails; on other objects a missing name gives null,
            // as in Unity.
            get
            {
                if (!mStates.TryGetValue(name, out AnimationState state))
                {
                    if (!gameObject.mPlaceholder)
                    {
                        return null;
                    }
                    state = AddState(name, new AnimationClip { name = name });
                }
                return state;
            }
        }

        private AnimationState AddState(string name, AnimationClip clip)
        {
            AnimationState state = new AnimationState { name = name, clip = clip, wrapMode = wrapMode };
            mStates[name] = state;
            return state;
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in mStates.Values)
                {
                    if (s.enabled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            return mStates.TryGetValue(name, out AnimationState s) && s.enabled;
        }

        public bool Play()
        {
            AnimationClip c = clip;
            if (c == null)
            {
                return false;
            }
            if (!mStates.ContainsKey(c.name))
            {
                AddState(c.name, c);
            }
            return Play(c.name);
        }

        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                return false;
            }
            foreach (AnimationState s in mStates.Values)
            {
                s.enabled = false;
            }
            state.enabled = true;
            state.time = 0f;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in mStates.Values)
            {
                s.enabled = false;
            }
        }

        public void Stop(string name)
        {
            if (mStates.TryGetValue(name, out AnimationState s))
            {
                s.enabled = false;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(mStates.Values).GetEnumerator();
        }
    }

    /// <summary>Keeps whether it plays; makes no particles.</summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    /// <summary>Keeps whether it emits; makes no particles.</summary>
    public class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;

        public bool enabled { get; set; } = true;
    }
}
