// Stand-in for Unity's Resources folder and assets: TextAsset (.json, .txt), Sprite, Texture2D
// and AudioClip (a file of that name, blank placeholders), and GameObject views read from
// `<path>.prefab` text files (one line per object: its path under the root, `.` for the root,
// then optionally `: Component, Component`), loaded as inactive templates.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }
    public class Texture : Object { }
    /// <summary>Blank: no pixels are kept, nor the size.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }
    public class Sprite : Object { }
    public class AudioClip : Object { }
    /// <summary>No renderer: nothing of a material is kept.</summary>
    public class Material : Object
    {
        public Material(Material source) { }
        public void SetFloat(string property, float value) { }
    }

    public static class Resources
    {
        /// <summary>The Resources folder beside the program.</summary>
        public static string Root { get; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<(Type, string), Object> s_Cache = new Dictionary<(Type, string), Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            if (s_Cache.TryGetValue((type, path), out var cached)) return cached;
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            string file = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            string found = Directory.GetFiles(dir)
                .Where(f => Path.GetFileNameWithoutExtension(f) == file && Fits(f, type))
                .OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
            if (found == null) return null;
            Object asset = Read(found, type);
            s_Cache[(type, path)] = asset;
            return asset;
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Where(f => Fits(f, typeof(T))).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(f)))).Where(a => a != null).ToArray();
        }

        static bool Fits(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (type == typeof(TextAsset)) return ext == ".json" || ext == ".txt";
            if (type == typeof(GameObject)) return ext == ".prefab";
            if (type == typeof(Audio.AudioMixer)) return ext == ".mixer";
            // Any file that is not text, a view or a mixer counts as a Sprite, Texture or
            // AudioClip here, so a load of those types gives a blank asset whatever the file
            // holds, while Unity gives one only for a file imported as that kind of asset.
            return ext != ".json" && ext != ".txt" && ext != ".prefab" && ext != ".mixer";
        }
        static Object Read(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            if (type == typeof(TextAsset)) return new TextAsset { name = name, text = File.ReadAllText(file) };
            if (type == typeof(GameObject)) return ReadView(file, name);
            if (type == typeof(Sprite)) return new Sprite { name = name };
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(1, 1) { name = name };
            if (type == typeof(AudioClip)) return new AudioClip { name = name };
            if (type == typeof(Audio.AudioMixer)) return Audio.AudioMixer.Read(name, File.ReadAllLines(file));
            return null;
        }

        // A view file: the objects of a template tree and their engine components.
        static GameObject ReadView(string file, string name)
        {
            var root = new GameObject(name, false);
            foreach (var raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0) continue;
                int colon = line.IndexOf(':');
                string path = (colon < 0 ? line : line.Substring(0, colon)).Trim();
                GameObject go = root;
                if (path != ".")
                    foreach (var part in path.Split('/'))
                    {
                        Transform child = go.transform.Find(part);
                        if (child == null)
                        {
                            var created = new GameObject(part, false);
                            created.transform.SetParentQuiet(go.transform);
                            child = created.transform;
                        }
                        go = child.gameObject;
                    }
                if (colon < 0) continue;
                foreach (var comp in line.Substring(colon + 1).Split(',').Select(c => c.Trim()).Where(c => c.Length > 0))
                {
                    if (comp == "inactive") { go.m_ActiveSelf = false; continue; }
                    Type type = ComponentType(comp) ?? throw new InvalidDataException($"{file}: no component {comp}");
                    go.AddComponent(type);
                }
            }
            return root;
        }
        static readonly Dictionary<string, Type> s_Types = typeof(Object).Assembly.GetTypes()
            .Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
            .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
        static Type ComponentType(string name) => s_Types.TryGetValue(name, out var t) ? t : null;
    }
}
