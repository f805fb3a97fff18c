// Stand-in for the Unity engine, which can't be had here: only the members that PlantIt, its
// example and its tests call, doing in plain C# what they expect of the engine. Nothing is drawn.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Object
    {
        private static readonly List<Object> live = new List<Object>();
        private readonly int id;

        public Object()
        {
            live.Add(this);
            id = live.Count;
        }

        public string name { get; set; }

        public int GetInstanceID() => id;

        /// <summary>
        /// Only a null reference is false here. In Unity a destroyed object also counts as false.
        /// </summary>
        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null);

        internal static T[] All<T>() => live.OfType<T>().ToArray();
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.All<T>();
    }

    public sealed class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
        }

        public Transform transform { get; }

        public int layer { get; set; }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = Attach(new T());
            // Only Awake runs when a component is added. Unity also calls OnEnable on an enabled
            // behaviour, which this stub never does.
            Call(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();

        /// <summary>
        /// includeInactive is ignored because nothing here is ever inactive. Unity skips inactive
        /// children unless it is true.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive) => components.OfType<T>()
            .Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>(includeInactive)))
            .ToArray();

        /// <summary>
        /// A component without the method is skipped silently. Unity's SendMessage logs an error
        /// when there is no receiver.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (Component component in components.ToArray())
            {
                Call(component, methodName);
            }
        }

        internal static void Call(Component component, string methodName) => component.GetType()
            .GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
            ?.Invoke(component, null);

        private T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        // Rotation and scale of the parents are left out: the world position is the sum of the local ones.
        public Vector3 position
        {
            get => parent ? parent.position + localPosition : localPosition;
            set => localPosition = parent ? value - parent.position : value;
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                // Only disabling calls a hook. Unity also calls OnEnable when a behaviour is
                // enabled again.
                bool disabling = isEnabled && !value;
                isEnabled = value;
                if (disabling)
                {
                    GameObject.Call(this, "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0f, 0f);

        public static Vector2 one => new Vector2(1f, 1f);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);

        public float sqrMagnitude => x * x + y * y + z * z;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    // Kept as the Euler angles it was made from: nothing here turns vectors.
    public struct Quaternion
    {
        /// <summary>
        /// The angles are returned as given, so they can be negative or past 360. Unity reports
        /// eulerAngles between 0 and 360.
        /// </summary>
        public Vector3 eulerAngles;

        public static Quaternion identity => default;

        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public struct Matrix4x4
    {
        public float m03;
        public float m13;
        public float m23;

        /// <summary>
        /// Only the translation is set, and the diagonal stays zero, unlike Unity, whose Translate
        /// keeps it at one.
        /// </summary>
        public static Matrix4x4 Translate(Vector3 vector) => new Matrix4x4 { m03 = vector.x, m13 = vector.y, m23 = vector.z };
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);

        public static Color black => new Color(0f, 0f, 0f, 1f);
    }

    public struct Rect
    {
        /// <summary>
        /// x and y are dropped and only the size is kept, unlike Unity's Rect.
        /// </summary>
        public Rect(float x, float y, float width, float height)
        {
            this.width = width;
            this.height = height;
        }

        public float width { get; }
        public float height { get; }
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 center { get; }
        public Vector3 size { get; }
    }

    public struct BoneWeight
    {
        public int boneIndex0;
        public int boneIndex1;
        public float weight0;
        public float weight1;
    }

    public enum SkinQuality
    {
        Bone2 = 2,
    }

    public enum TextureFormat
    {
        RGBA32 = 4,
    }

    public sealed class Mesh : Object
    {
        private int[][] triangles = new int[0][];

        public IndexFormat indexFormat { get; set; }

        /// <summary>
        /// The array itself is handed out. Unity's vertices getter returns a copy.
        /// </summary>
        public Vector3[] vertices { get; private set; } = new Vector3[0];

        public Vector3[] normals { get; private set; } = new Vector3[0];

        public BoneWeight[] boneWeights { get; set; }

        public Matrix4x4[] bindposes { get; set; }

        public Bounds bounds { get; private set; }

        public int subMeshCount
        {
            get => triangles.Length;
            set => Array.Resize(ref triangles, value);
        }

        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();

        public void SetNormals(List<Vector3> inNormals) => normals = inNormals.ToArray();

        public void SetTriangles(List<int> inTriangles, int submesh) => triangles[submesh] = inTriangles.ToArray();

        public int[] GetTriangles(int submesh) => triangles[submesh];

        public void RecalculateBounds()
        {
            Vector3 min = new Vector3(vertices.Min(v => v.x), vertices.Min(v => v.y), vertices.Min(v => v.z));
            Vector3 max = new Vector3(vertices.Max(v => v.x), vertices.Max(v => v.y), vertices.Max(v => v.z));
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public sealed class Shader : Object
    {
        internal readonly string[] properties;

        // Unity makes shaders itself; here the host names one with the properties it declares.
        public Shader(string name, bool isSupported, params string[] properties)
        {
            this.name = name;
            this.isSupported = isSupported;
            this.properties = properties;
        }

        public bool isSupported { get; }
    }

    public sealed class Material : Object
    {
        private readonly Dictionary<string, object> values;
        private readonly HashSet<string> keywords;

        public Material(Shader shader)
        {
            this.shader = shader;
            values = new Dictionary<string, object>(StringComparer.Ordinal);
            keywords = new HashSet<string>(StringComparer.Ordinal);
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            values = new Dictionary<string, object>(source.values, StringComparer.Ordinal);
            keywords = new HashSet<string>(source.keywords, StringComparer.Ordinal);
            mainTextureScale = source.mainTextureScale;
            mainTextureOffset = source.mainTextureOffset;
        }

        public Shader shader { get; set; }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        public Vector2 mainTextureScale { get; set; } = Vector2.one;

        public Vector2 mainTextureOffset { get; set; }

        public bool HasProperty(string name) => shader && shader.properties.Contains(name);

        public Texture GetTexture(string name) => Get<Texture>(name);

        public float GetFloat(string name) => Get<float>(name);

        public Color GetColor(string name) => Get<Color>(name);

        public void SetTexture(string name, Texture value) => values[name] = value;

        public void SetFloat(string name, float value) => values[name] = value;

        public void SetColor(string name, Color value) => values[name] = value;

        public void EnableKeyword(string keyword) => keywords.Add(keyword);

        public void DisableKeyword(string keyword) => keywords.Remove(keyword);

        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);

        private T Get<T>(string name) => values.TryGetValue(name, out object value) ? (T)value : default;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        private static readonly byte[] pngSignature = { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 };

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        public static Texture2D whiteTexture { get; } = new Texture2D(4, 4, TextureFormat.RGBA32, false);

        // Reads only the size from the PNG header: nothing is drawn here.
        public bool LoadImage(byte[] data)
        {
            // Only PNG is read here. Unity's LoadImage also takes JPG.
            if (data.Length < 24 || !data.Take(pngSignature.Length).SequenceEqual(pngSignature))
            {
                return false;
            }
            width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
            height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
            return true;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot is ignored here.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class Renderer : Component
    {
        private Material[] materials = new Material[0];

        public Material[] sharedMaterials
        {
            get => (Material[])materials.Clone();
            set => materials = (Material[])value.Clone();
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; }
        public Transform rootBone { get; set; }
        public SkinQuality quality { get; set; }
        public Bounds localBounds { get; set; }
        public bool updateWhenOffscreen { get; set; }
    }

    public static class Time
    {
        /// <summary>
        /// These are plain fields that the host sets itself. In Unity both are read-only and
        /// advanced by the engine each frame.
        /// </summary>
        public static float time;
        public static float deltaTime;
    }

    public static class SystemInfo
    {
        // Null when the process was started with -nographics, as Valheim's dedicated server is.
        public static GraphicsDeviceType graphicsDeviceType { get; set; } =
            Environment.GetCommandLineArgs().Contains("-nographics") ? GraphicsDeviceType.Null : GraphicsDeviceType.Vulkan;
    }

    // A bundle here is a text file naming one prefab a line.
    public sealed class AssetBundle : Object
    {
        private HashSet<string> prefabs;

        public static AssetBundle LoadFromStream(Stream stream)
        {
            using (StreamReader reader = new StreamReader(stream))
            {
                string[] lines = reader.ReadToEnd().Split('\n').Select(line => line.Trim()).ToArray();
                return new AssetBundle { prefabs = new HashSet<string>(lines, StringComparer.Ordinal) };
            }
        }

        /// <summary>
        /// Each call makes a new, empty GameObject with that name. Unity hands back the bundle's
        /// own asset.
        /// </summary>
        public T LoadAsset<T>(string name) where T : Object =>
            typeof(T) == typeof(GameObject) && prefabs.Contains(name) ? new GameObject(name) as T : null;
    }
}

namespace UnityEngine.Rendering
{
    public enum IndexFormat
    {
        UInt32,
    }

    public enum GraphicsDeviceType
    {
        Null = 4,
        Vulkan = 21,
    }
}
