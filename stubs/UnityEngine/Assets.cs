// Stand-in for the Unity engine (UnityEngine): assets and built-in components without a renderer or an
// audio device (textures keep their bytes, audio sources record what they play), PlayerPrefs kept in the
// file that PLAYERPREFS_FILE names, WWW fetching http(s):// and file:// URLs, layers, attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public enum TextureFormat
    {
        ARGB32
    }

    public class Texture2D : Texture
    {
        private byte[] data = new byte[0];

        /// <summary>
        /// Width, height, format and mipChain are ignored here, whereas Unity allocates a texture
        /// of that size.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
        }

        /// <summary>
        /// Stores the bytes without decoding them and always returns true; Unity decodes PNG or JPG
        /// data and returns false on data it cannot read.
        /// </summary>
        public bool LoadImage(byte[] bytes)
        {
            data = bytes;
            return true;
        }

        /// <summary>
        /// Returns the stored bytes unchanged, whereas Unity encodes the texture's pixels as a new
        /// PNG.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            return data;
        }
    }

    public class Sprite : Object
    {
    }

    public class AssetBundle : Object
    {
    }

    public class LightProbes : Object
    {
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            int id;
            if (!ids.TryGetValue(name, out id))
                ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Color color = Color.white;
        public Shader shader;

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }

        public Texture GetTexture(string name)
        {
            Texture value;
            return textures.TryGetValue(name, out value) ? value : null;
        }
    }

    public class Renderer : Component
    {
        private Material instanceMaterial;
        public bool enabled = true;
        public bool useLightProbes;
        public Transform probeAnchor;

        public Material material
        {
            get { return instanceMaterial ?? (instanceMaterial = new Material()); }
            set { instanceMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public class Mesh : Object
    {
        public Bounds bounds;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 size = Vector3.one;
    }

    public struct LayerMask
    {
        private static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 } };

        /// <summary>
        /// An unknown name here is given a new number, starting at 8; Unity returns -1 for a name
        /// with no layer.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            int layer;
            if (!layers.TryGetValue(layerName, out layer))
                layers[layerName] = layer = layers.Count + 7;
            return layer;
        }
    }

    public enum FogMode
    {
        ExponentialSquared
    }

    public static class RenderSettings
    {
        public static FogMode fogMode;
        public static Color fogColor;
        public static float fogDensity;
    }

    public static class Gizmos
    {
        public static Color color;

        /// <summary>
        /// Empty here; Unity draws a wire box in the Scene view.
        /// </summary>
        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public float volume = 1f;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Engine.sounds.Add(clip == null ? "" : clip.name);
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        private static string file
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt"; }
        }

        private static Dictionary<string, string> prefs
        {
            get
            {
                if (values == null || loadedFrom != file)
                {
                    loadedFrom = file;
                    values = new Dictionary<string, string>();
                    if (File.Exists(loadedFrom))
                    {
                        foreach (string line in File.ReadAllLines(loadedFrom))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                                values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                    }
                }
                return values;
            }
        }

        public static void Reload()
        {
            values = null;
        }

        /// <summary>
        /// Rewrites the whole file on every set, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        private static void Set(string key, string value)
        {
            prefs[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in prefs)
                lines.Add(pair.Key + "\t" + pair.Value);
            File.WriteAllLines(loadedFrom, lines);
        }

        public static bool HasKey(string key)
        {
            return prefs.ContainsKey(key);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value;
            return prefs.TryGetValue(key, out value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string value;
            return prefs.TryGetValue(key, out value) ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return prefs.TryGetValue(key, out value) ? value : defaultValue;
        }
    }

    public class WWW
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly Task<byte[]> fetch;

        public WWW(string url)
        {
            fetch = url.StartsWith("file://") ? File.ReadAllBytesAsync(url.Substring(7)) : client.GetByteArrayAsync(url);
        }

        /// <summary>
        /// version is ignored and nothing is cached, so each call fetches again.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        public bool isDone { get { return fetch.IsCompleted; } }

        public string error
        {
            get { return fetch.IsFaulted ? fetch.Exception.InnerException.Message : null; }
        }

        public byte[] bytes
        {
            get { return fetch.IsCompletedSuccessfully ? fetch.Result : new byte[0]; }
        }

        public AssetBundle assetBundle
        {
            // Always null here; Unity gives the bundle loaded from the downloaded bytes.
            get { return null; }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }
}
