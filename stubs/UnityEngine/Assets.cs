// Stand-in for the Unity engine: assets and loading (Resources, TextAsset, AssetBundle, WWW over real HTTP, AudioClip, AudioSource).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private byte[] mBytes = new byte[0];

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            mBytes = bytes;
        }

        public TextAsset()
        {
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(mBytes); }
        }

        public byte[] bytes
        {
            get { return mBytes; }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always true in this stub, unlike Unity, whose AsyncOperation reports false until the
        /// operation completes.
        /// </summary>
        public bool isDone
        {
            get { return true; }
        }

        public float progress
        {
            get { return 1f; }
        }
    }

    /// <summary>
    /// Loads: a TextAsset from a file under Application.dataPath where one exists, else a blank placeholder of
    /// the asked type (a prefab is a placeholder GameObject that grows the children and components asked of it).
    /// </summary>
    public static class Resources
    {
        private static readonly string[] sTextExtensions = { ".txt", ".xml", ".bytes", ".json", "" };
        private static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.FullName;
            // A loaded asset is returned from the cache while it still exists; the key includes
            // the asked type, so one path asked as two types gives two assets.
            if (sLoaded.TryGetValue(key, out Object loaded) && loaded)
            {
                return loaded;
            }
            Object asset = null;
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                asset = LoadText(path);
            }
            // When nothing is found, this stub gives a blank placeholder, unlike Unity, whose
            // Resources.Load returns null for a missing asset.
            if (asset == null)
            {
                Type type = systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance;
                asset = Placeholder(LastPart(path), type);
            }
            sLoaded[key] = asset;
            return asset;
        }

        private static string LastPart(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash >= 0 ? path.Substring(slash + 1) : path;
        }

        private static TextAsset LoadText(string path)
        {
            foreach (string ext in sTextExtensions)
            {
                string file = Path.Combine(Application.dataPath, path + ext);
                if (File.Exists(file))
                {
                    return new TextAsset(LastPart(path), File.ReadAllBytes(file));
                }
            }
            return null;
        }

        /// <summary>A blank asset of the type: a placeholder prefab for GameObject and components, else an empty object.</summary>
        internal static Object Placeholder(string name, Type type)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(name);
                go.mPlaceholder = true;
                go.mAsset = true;
                LoadView(go);
                return type == typeof(GameObject) ? go : go.GetComponent(type);
            }
            if (type == typeof(Texture))
            {
                type = typeof(Texture2D);
            }
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
            {
                return null;
            }
            Object asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }

        /// <summary>
        /// Gives a placeholder prefab the children that its view names (data/Views/NAME.txt, where one
        /// exists), for code that walks the children a prefab holds instead of asking for one by name: a
        /// child's path from the root a line, and "PATH|Component.field=PATH2" also sets that component's
        /// Transform field to the object at PATH2, or its bool field to true or false (paths hold no '.',
        /// '|' or '=').
        /// </summary>
        private static void LoadView(GameObject go)
        {
            string file = Path.Combine(Application.dataPath, "Views", go.name + ".txt");
            if (!File.Exists(file))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split('|', '.', '=');
                Transform child = line.Length > 0 ? go.transform.Find(parts[0]) : null;
                if (parts.Length == 4)
                {
                    Component c = child.gameObject.GetComponent(PlayerLoop.FindType(parts[1]));
                    FieldInfo field = c.GetType().GetField(parts[2]);
                    field.SetValue(c, field.FieldType == typeof(bool) ? (object)bool.Parse(parts[3]) : go.transform.Find(parts[3]));
                }
            }
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in PlayerLoop.AllObjects())
            {
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.mComponents)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            foreach (Object o in sLoaded.Values)
            {
                if (o && type.IsInstanceOfType(o) && !found.Contains(o))
                {
                    found.Add(o);
                }
            }
            Object[] result = (Object[])Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
            {
                result[i] = found[i];
            }
            return result;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Unloads nothing in this stub and returns an operation already done, unlike Unity,
            // which frees assets that nothing references.
            return new AsyncOperation();
        }
    }

    /// <summary>A downloaded bundle of art; its assets are blank placeholders, so it holds any name asked of it.</summary>
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> mAssets = new Dictionary<string, Object>();

        /// <summary>
        /// True for any name in this stub, unlike Unity, which answers whether the bundle actually
        /// holds that asset.
        /// </summary>
        public bool Contains(string name)
        {
            return true;
        }

        public Object Load(string name)
        {
            return Load(name, typeof(GameObject));
        }

        /// <summary>
        /// A missing name gives a placeholder here, unlike Unity, which returns null; the same name
        /// and type give the same placeholder each time.
        /// </summary>
        public Object Load(string name, Type type)
        {
            string key = name + "|" + type.FullName;
            if (!mAssets.TryGetValue(key, out Object asset))
            {
                asset = Resources.Placeholder(name, type);
                mAssets[key] = asset;
            }
            return asset;
        }
    }

    /// <summary>Real HTTP through System.Net.Http; a coroutine yielding it waits until isDone.</summary>
    public class WWW : IDisposable
    {
        private static readonly HttpClient sClient = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        private readonly Task mTask;
        private byte[] mBytes = new byte[0];
        private string mError;
        private AssetBundle mAssetBundle;
        private Texture2D mTexture;

        public WWW(string url)
        {
            this.url = url;
            mTask = Task.Run(() => Fetch(url));
        }

        public string url { get; private set; }

        private async Task Fetch(string address)
        {
            try
            {
                using (HttpResponseMessage response = await sClient.GetAsync(address))
                {
                    mBytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        mError = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                mError = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        private void Wait()
        {
            mTask.Wait();
        }

        public bool isDone
        {
            get { return mTask.IsCompleted; }
        }

        public float progress
        {
            // Jumps from 0 to 1 when the download ends, unlike Unity, which reports fractional
            // progress while downloading.
            get { return mTask.IsCompleted ? 1f : 0f; }
        }

        /// <summary>Null on success, else the failure (waits for the download, as reading the result does).</summary>
        public string error
        {
            get
            {
                Wait();
                return mError;
            }
        }

        public byte[] bytes
        {
            get
            {
                Wait();
                return mBytes;
            }
        }

        public string text
        {
            get
            {
                Wait();
                return Encoding.UTF8.GetString(mBytes);
            }
        }

        public Texture2D texture
        {
            get
            {
                Wait();
                if (mTexture == null)
                {
                    mTexture = Texture2D.FromImageBytes(mBytes);
                }
                return mTexture;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                Wait();
                if (mError != null)
                {
                    return null;
                }
                if (mAssetBundle == null)
                {
                    mAssetBundle = new AssetBundle { name = url };
                }
                return mAssetBundle;
            }
        }

        /// <summary>No cache: downloads each time.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, whose Dispose aborts a running download and
        /// frees its data.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>Keeps its settings; plays nothing.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool playOnAwake { get; set; } = true;

        public float volume { get; set; } = 1f;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
