// Stand-in for the Unity engine: Resources, AsyncOperation, ResourceRequest (assets read from Resources/ beside the program).
using System;
using System.Buffers.Binary;
using System.IO;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// <summary>
    /// Loads Resources/PATH.EXT: .json a prefab (an asset GameObject), .png a Texture2D or Sprite,
    /// .wav an AudioClip, .csv/.txt (or .json asked as TextAsset) a TextAsset. Missing gives null.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string[] files = Directory.GetFiles(dir, Path.GetFileName(full) + ".*");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                Object asset = Build(file, systemTypeInstance);
                if (asset != null)
                {
                    return asset;
                }
            }
            return null;
        }

        // Loads at once; the request is done when it returns.
        public static ResourceRequest LoadAsync(string path)
        {
            return new ResourceRequest { asset = Load(path), isDone = true };
        }

        private static Object Build(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".json":
                    if (type == typeof(TextAsset))
                    {
                        return new TextAsset(File.ReadAllText(file)) { name = name };
                    }
                    if (type.IsAssignableFrom(typeof(GameObject)))
                    {
                        return PrefabLoader.Load(file, name);
                    }
                    // A component type gives that component of the prefab's root.
                    return typeof(Component).IsAssignableFrom(type) ? PrefabLoader.Load(file, name).GetComponent(type) : null;
                case ".png":
                    if (type != typeof(Sprite) && !type.IsAssignableFrom(typeof(Texture2D)))
                    {
                        return null;
                    }
                    // Width and height from the IHDR chunk, right after the 8-byte signature.
                    byte[] head = new byte[24];
                    using (FileStream stream = File.OpenRead(file))
                    {
                        stream.ReadExactly(head);
                    }
                    Texture2D texture = new Texture2D(BinaryPrimitives.ReadInt32BigEndian(head.AsSpan(16)),
                        BinaryPrimitives.ReadInt32BigEndian(head.AsSpan(20))) { name = name };
                    return type == typeof(Sprite) ? new Sprite(texture) : texture;
                case ".wav":
                    return type.IsAssignableFrom(typeof(AudioClip)) ? new AudioClip(name) : null;
                case ".csv":
                case ".txt":
                    return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(File.ReadAllText(file)) { name = name } : null;
            }
            return null;
        }
    }
}
