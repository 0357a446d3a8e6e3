/*
 * Wraps Unity logging behind one global switch and adds helpers that load packaged assets, read
 * JSON from disk, from a packaged text asset or from a string, and write objects back as indented
 * JSON files. Every failure path ends in LogWarning rather than a thrown exception, so callers get
 * null or default(T) back and see a message only when m_LogEnable is on.
 */
using System;
using Object = UnityEngine.Object;

namespace MyCore
{
    public static class CoreTool
    {
        /// <summary>
        /// Off by default, so every Log, LogWarning and LogError call is silent until this is set
        /// to true, including the load and JSON failure warnings below.
        /// </summary>
        public static bool m_LogEnable = false;

        public static void Log(object message, Object context = null)
        {
            if (!m_LogEnable) return;
            UnityEngine.Debug.Log(message, context);
        }

        public static void LogWarning(object message, Object context = null)
        {
            if (!m_LogEnable) return;
            UnityEngine.Debug.LogWarning(message, context);
        }

        public static void LogError(object message, Object context = null)
        {
            if (!m_LogEnable) return;
            UnityEngine.Debug.LogError(message, context);
        }

        /// <summary>
        /// Resources.Load returns null for a missing path, and that null is handed back to the
        /// caller after the gated warning.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            T t = UnityEngine.Resources.Load<T>(path);
            if (t == null)
                LogWarning("Resources不存在" + path);
            return t;
        }

        public static void Load<T>(out T t, string path) where T : Object
        {
            t = Load<T>(path);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            T[] t = UnityEngine.Resources.LoadAll<T>(path);
            if (t == null)
                LogWarning("Resources不存在" + path);
            return t;
        }

        public static void LoadAll<T>(out T[] tArr, string path) where T : Object
        {
            tArr = LoadAll<T>(path);
        }

        /// <summary>
        /// The out overloads only forward to the returning versions, so they follow the same
        /// default-on-failure rule.
        /// </summary>
        public static void JsonDeserializeFromResources<T>(out T t, string path)
        {
            t = JsonDeserializeFromResources<T>(path);
        }

        public static void JsonDeserialize<T>(out T t, string path)
        {
            t = JsonDeserialize<T>(path);
        }

        public static void JsonDeserializeText<T>(out T t, string text)
        {
            t = JsonDeserializeText<T>(text);
        }

        /// <summary>
        /// Reads path plus ".json" from the file system, so "Save/slot1" reads "Save/slot1.json". A
        /// missing file, an I/O error or malformed JSON is caught and yields default(T), which is
        /// null for classes.
        /// </summary>
        public static T JsonDeserialize<T>(string path)
        {
            T t = default(T);
            try
            {
                var jsonStr = System.IO.File.ReadAllText(path + ".json");
                var settings = new Newtonsoft.Json.JsonSerializerSettings();
                // Lets enum fields be given as member names in the JSON rather than only as
                // numbers.
                settings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
                t = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(jsonStr, settings);
            }
            catch (Exception e)
            {
                LogWarning("反序列化失败:" + e.Message);
            }

            return t;
        }

        public static T JsonDeserializeFromResources<T>(string path)
        {
            T t = default(T);
            try
            {
                // A missing asset makes Load return null, so .text throws and the catch turns that
                // into default(T). The path carries no extension, as Resources paths don't.
                var jsonStr = UnityEngine.Resources.Load<UnityEngine.TextAsset>(path).text;
                var settings = new Newtonsoft.Json.JsonSerializerSettings();
                settings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
                t = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(jsonStr, settings);
            }
            catch (Exception e)
            {
                LogWarning("反序列化失败:" + e.Message);
            }

            return t;
        }

        public static T JsonDeserializeText<T>(string text)
        {
            T t = default(T);
            try
            {
                var jsonStr = text;
                var settings = new Newtonsoft.Json.JsonSerializerSettings();
                settings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
                t = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(jsonStr, settings);
            }
            catch (Exception e)
            {
                LogWarning("反序列化失败:" + e.Message);
            }

            return t;
        }

        /// <summary>
        /// Uses default settings without the enum converter, so enums come out as numbers and the
        /// text is not indented, unlike the output of Save.
        /// </summary>
        public static string JsonSerialize(object obj)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(obj);
        }

        public static void Save<T>(string path, T obj)
        {
            try
            {
                // Splits off the folder at the last '/'. For example, "Data/Save/slot1" creates
                // "Data/Save" if needed and writes "Data/Save/slot1.json". A path with no '/'
                // gives index -1, so Substring throws and the catch logs it as a warning.
                var index = path.LastIndexOf('/');
                if (!System.IO.Directory.Exists(path.Substring(0, index)))
                {
                    Log("创建文件夹" + path.Substring(0, index));
                    System.IO.Directory.CreateDirectory(path.Substring(0, index));
                }

                System.IO.File.WriteAllText(path + ".json",
                    Newtonsoft.Json.JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.Indented));
            }
            catch (Exception e)
            {
                LogWarning(e.Message);
            }
        }
    }
}
