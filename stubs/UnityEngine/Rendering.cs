// Stand-in for Unity's rendering and animation types: Animator, Renderer, MeshRenderer,
// LineRenderer, Material, Shader, Texture, Texture2D, Sprite, GUITexture, Camera, GUI.Label and
// Resources.Load. Nothing is drawn: each records what the game sets, for the host's screen dump and
// the tests. Written for this project from the game's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>Keeps the bool parameters the game sets; there is no state machine.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();

        /// <summary>The CRC-32 of the name's UTF-8 bytes.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return unchecked((int)~crc);
        }

        public void SetBool(int id, bool value)
        {
            bools[id] = value;
        }

        public bool GetBool(int id)
        {
            return bools.TryGetValue(id, out bool value) && value;
        }

        public bool GetBool(string name)
        {
            return GetBool(StringToHash(name));
        }
    }

    public class Shader : Object
    {
        /// <summary>A shader of that name; nothing is compiled.</summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;

        public Material()
        {
        }

        /// <summary>A copy of the source's name, colour and shader.</summary>
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            shader = source.shader;
        }
    }

    public class Renderer : Component
    {
        private Material _shared;
        [NonSerialized]
        private bool ownsInstance;

        public bool enabled = true;

        /// <summary>The material as set; after the game reads <see cref="material"/>, its own copy.</summary>
        public Material sharedMaterial
        {
            get { return _shared; }
            set
            {
                _shared = value;
                ownsInstance = false;
            }
        }

        /// <summary>As Unity does, the first read copies the shared material into one that this renderer
        /// alone uses (named "&lt;name&gt; (Instance)"), and from then on sharedMaterial is that copy too.</summary>
        public Material material
        {
            get
            {
                if (!ownsInstance && _shared != null)
                {
                    _shared = new Material(_shared) { name = _shared.name + " (Instance)" };
                    ownsInstance = true;
                }
                return _shared;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>Keeps the line's two points (Unity's default count).</summary>
    public class LineRenderer : Renderer
    {
        [NonSerialized]
        private Vector3[] positions = new Vector3[2];

        public bool useWorldSpace = true;

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        static Resources()
        {
            Engine.Resetting += () => loaded.Clear();
        }

        /// <summary>A blank audio clip named after the asset (the last part of the path); the same
        /// object for the same path, as an asset is loaded once.</summary>
        public static Object Load(string path)
        {
            if (!loaded.TryGetValue(path, out Object asset) || asset == null)
            {
                asset = new AudioClip(path.Substring(path.LastIndexOf('/') + 1), 0f);
                loaded[path] = asset;
            }
            return asset;
        }
    }

    public enum TransparencySortMode
    {
        Orthographic
    }

    public class Camera : Behaviour
    {
        public float depth;
        public float fieldOfView = 60f;
        public TransparencySortMode transparencySortMode;

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Engine.ActiveComponents<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        /// <summary>A pinhole camera over the screen with a vertical field of view of fieldOfView: the
        /// point at that pixel (from the bottom left), position.z units in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = position.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfWidth = halfHeight * Screen.width / Screen.height;
            float nx = position.x / Screen.width * 2f - 1f;
            float ny = position.y / Screen.height * 2f - 1f;
            Vector3 local = new Vector3(nx * halfWidth, ny * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public static class GUI
    {
        private static readonly List<string> labels = new List<string>();

        static GUI()
        {
            Engine.Resetting += () => labels.Clear();
        }

        /// <summary>The texts of the labels drawn in the last OnGUI pass.</summary>
        public static IReadOnlyList<string> Labels
        {
            get { return labels; }
        }

        internal static void BeginFrame()
        {
            labels.Clear();
        }

        public static void Label(Rect position, string text)
        {
            labels.Add(text);
        }
    }
}
