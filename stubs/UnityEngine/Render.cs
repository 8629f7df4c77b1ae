// Stand-in for the Unity engine: renderer-side types (Texture, Texture2D, Material, Renderer, MeshFilter, Camera, Sprite, AudioClip, AudioSource, GL, LayerMask, TextAsset). Nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public class Texture : Object
    {
        private static long _lastHandle;
        // Stands for the GPU texture name: non-zero and distinct per texture.
        private readonly IntPtr _handle = new IntPtr(Interlocked.Increment(ref _lastHandle));

        public int width { get; protected set; }
        public int height { get; protected set; }

        public IntPtr GetNativeTexturePtr()
        {
            return _handle;
        }
    }

    public class Texture2D : Texture
    {
        private static Texture2D _black;

        public Texture2D(int width, int height, TextureFormat textureFormat = TextureFormat.RGBA32, bool mipChain = true)
        {
            this.width = width;
            this.height = height;
        }

        public static Texture2D blackTexture
        {
            get { return _black ?? (_black = new Texture2D(4, 4) { name = "BlackTexture" }); }
        }

        // Uploads the pixels to the GPU in Unity; there are none here.
        public void Apply()
        {
        }
    }

    /// <summary>
    /// Shader properties, stored by name and read back; a missing property reads as 0 / null.
    /// </summary>
    public class Material : Object
    {
        private readonly Dictionary<string, object> _props;

        // A material without a shader: its properties only.
        public Material()
        {
            _props = new Dictionary<string, object>();
        }

        public Material(Material source)
        {
            _props = new Dictionary<string, object>(source._props);
            name = source.name;
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        private T Get<T>(string key, T fallback)
        {
            return _props.TryGetValue(key, out object value) ? (T)value : fallback;
        }

        public void SetFloat(string name, float value) { _props[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        // Unity keeps ints as floats too.
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetTexture(string name, Texture value) { _props[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTextureScale(string name, Vector2 value) { _props[name + "/scale"] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "/scale", Vector2.one); }
        public void SetTextureOffset(string name, Vector2 value) { _props[name + "/offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "/offset", Vector2.zero); }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material m_Material;
        // Instance id of the renderer that owns m_Material as its own copy (a clone gets a new id).
        private int _materialOwner;

        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        /// <summary>
        /// On first use per renderer, a copy of the shared material that this renderer alone uses.
        /// </summary>
        public Material material
        {
            get
            {
                if (_materialOwner != GetInstanceID())
                {
                    m_Material = m_Material == null ? new Material() : new Material(m_Material);
                    _materialOwner = GetInstanceID();
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                _materialOwner = GetInstanceID();
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
    }

    public class Camera : Behaviour
    {
        public float aspect { get; set; } = (float)Screen.width / Screen.height;
        public float nearClipPlane { get; set; } = 0.3f;
    }

    public class Sprite : Object
    {
        internal Sprite(Texture2D texture)
        {
            name = texture.name;
        }
    }

    public class AudioClip : Object
    {
        internal AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        // No sound device: the clip is logged.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            Debug.Log("PlayClipAtPoint: " + clip.name);
        }
    }

    public static class GL
    {
        // The native plugin's render thread does not exist here.
        public static void IssuePluginEvent(int eventID)
        {
        }
    }

    public struct LayerMask
    {
        private static readonly Dictionary<string, int> Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "UI", 5 }, { "layer_left", 8 }, { "layer_right", 9 }
        };

        public static int NameToLayer(string layerName)
        {
            return Layers.TryGetValue(layerName, out int layer) ? layer : -1;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }
}
