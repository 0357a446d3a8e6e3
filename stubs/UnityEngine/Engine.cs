// Stand-in for the Unity player loop: the scene's objects, the frame step (Start, Update,
// coroutines, tweens, LateUpdate, end of frame coroutines, destroys), Unity messages found by name, and
// Time, Application, Screen, Input and the other engine statics that the game reads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        internal static readonly HashSet<GameObject> s_Kept = new HashSet<GameObject>();
        internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        static readonly List<Object> s_ToDestroy = new List<Object>();
        static readonly List<Routine> s_Routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        // Run each frame after coroutines: the tweens (DG.Tweening) hook in here.
        internal static event Action AfterCoroutines;

        internal static void AddRoot(GameObject go)
        {
            if (!s_Roots.Contains(go)) s_Roots.Add(go);
        }
        public static IEnumerable<GameObject> Roots => s_Roots.Where(g => !g.m_Destroyed).ToList();
        internal static IEnumerable<GameObject> AllObjects()
        {
            var stack = new Stack<GameObject>(Roots.Reverse());
            while (stack.Count > 0)
            {
                var go = stack.Pop();
                yield return go;
                for (int i = go.transform.childCount - 1; i >= 0; i--) stack.Push(go.transform.GetChild(i).gameObject);
            }
        }

        // Calls the message on the most derived class that declares it (private ones too).
        internal static void Send(Component c, string message)
        {
            var key = (c.GetType(), message);
            if (!s_Methods.TryGetValue(key, out var m))
            {
                for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                s_Methods[key] = m;
            }
            if (m == null) return;
            try
            {
                m.Invoke(c, null);
            }
            catch (TargetInvocationException ex)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Step()
        {
            Time.Advance();
            foreach (var b in Live())
                if (!b.m_Started) { b.m_Started = true; Send(b, "Start"); }
            foreach (var b in Live()) if (b.m_Started) Send(b, "Update");
            RunRoutines(false);
            AfterCoroutines?.Invoke();
            foreach (var b in Live()) if (b.m_Started) Send(b, "LateUpdate");
            RunRoutines(true);
            SceneManager.Process();
            DestroyPending();
            Input.EndFrame();
        }
        /// <summary>Runs frames for that long in unscaled time.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds * Application.FrameRate));
            for (int i = 0; i < frames; i++) Step();
        }
        static List<Behaviour> Live() =>
            s_Behaviours.Where(b => !b.m_Destroyed && b.m_Enabled && b.gameObject.activeInHierarchy).ToList();

        // ---- destroy ----
        internal static void ToDestroy(Object o) { if (!s_ToDestroy.Contains(o)) s_ToDestroy.Add(o); }
        static void DestroyPending()
        {
            var list = s_ToDestroy.ToList();
            s_ToDestroy.Clear();
            foreach (var o in list) DestroyNow(o);
        }
        internal static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                if (go.activeInHierarchy) go.Deactivate();
                foreach (var c in go.m_Components.ToList()) DestroyComponent(c, false);
                go.transform.SetParentQuiet(null);
                s_Roots.Remove(go);
                s_Kept.Remove(go);
                go.m_Destroyed = true;
            }
            else if (o is Component c) DestroyComponent(c, true);
            else o.m_Destroyed = true;
        }
        static void DestroyComponent(Component c, bool alone)
        {
            if (c.m_Destroyed) return;
            if (c is Behaviour b && b.m_Awoken)
            {
                if (alone && b.m_Enabled && b.gameObject.activeInHierarchy) Send(b, "OnDisable");
                Send(b, "OnDestroy");
            }
            s_Routines.RemoveAll(r => r.Owner == c);
            c.m_Destroyed = true;
            if (alone) c.gameObject.m_Components.Remove(c);
            if (c is Behaviour bb) s_Behaviours.Remove(bb);
        }
        internal static void UnloadScene()
        {
            foreach (var go in Roots) if (!s_Kept.Contains(go)) DestroyNow(go);
        }
        internal static void Quit()
        {
            foreach (var b in s_Behaviours.ToList()) if (!b.m_Destroyed) Send(b, "OnApplicationQuit");
        }

        // ---- coroutines ----
        class Routine
        {
            public MonoBehaviour Owner;
            public Stack<IEnumerator> Stack = new Stack<IEnumerator>();
            public object Wait;
            public double WaitUntil;
            public Coroutine Handle;
            public bool Done;
        }
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator e)
        {
            var r = new Routine { Owner = owner, Handle = new Coroutine() };
            r.Handle.m_Source = e;
            r.Stack.Push(e);
            s_Routines.Add(r);
            Advance(r);   // runs to its first yield at once, as in Unity
            return r.Handle;
        }
        internal static void StopCoroutine(Coroutine c) => Stop(r => r.Handle == c);
        internal static void StopCoroutine(IEnumerator e) => Stop(r => r.Handle.m_Source == e);
        internal static void StopCoroutines(GameObject go) => Stop(r => r.Owner.gameObject == go);
        static void Stop(Predicate<Routine> which)
        {
            foreach (var r in s_Routines.Where(x => which(x))) { r.Done = true; r.Handle.m_Done = true; }
            s_Routines.RemoveAll(which);
        }
        static void RunRoutines(bool endOfFrame)
        {
            foreach (var r in s_Routines.ToList())
            {
                if (r.Done || (r.Wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (r.Owner == null || !r.Owner.gameObject.activeInHierarchy) continue;
                if (Ready(r)) Advance(r);
            }
        }
        static bool Ready(Routine r)
        {
            switch (r.Wait)
            {
                case WaitForSeconds _: return Time.s_Time >= r.WaitUntil - 1e-6;
                case AsyncOperation op: return op.isDone;
                case Coroutine c: return c.m_Done;
                default: return true;
            }
        }
        static void Advance(Routine r)
        {
            while (r.Stack.Count > 0)
            {
                var e = r.Stack.Peek();
                if (!e.MoveNext()) { r.Stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator nested) { r.Stack.Push(nested); continue; }
                r.Wait = y;
                if (y is WaitForSeconds w) r.WaitUntil = Time.s_Time + w.m_Seconds;
                return;
            }
            r.Done = true;
            r.Handle.m_Done = true;
            s_Routines.Remove(r);
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator m_Source;
        internal bool m_Done;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public virtual bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Time
    {
        // Kept in double, so a wait of whole frames ends on its frame however long the run.
        internal static double s_Time;
        /// <summary>
        /// This is always one frame at the set frame rate times timeScale, never measured from a
        /// clock as in Unity; at the default 30 frames and scale 1 it is about 0.0333.
        /// </summary>
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        internal static void Advance()
        {
            unscaledDeltaTime = 1f / Application.FrameRate;
            deltaTime = unscaledDeltaTime * timeScale;
            s_Time += 1.0 / Application.FrameRate * timeScale;
        }
    }

    public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        internal static int FrameRate => targetFrameRate > 0 ? targetFrameRate : 30;
        /// <summary>
        /// A fixed version string, where Unity returns the version set in the project's player
        /// settings.
        /// </summary>
        public static string version { get; } = "1.0";
        /// <summary>
        /// This reads PERSISTENT_DATA_PATH, or else a folder under the user's home directory, and
        /// creates it on every read; Unity picks a platform folder from the company and product
        /// names instead.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".mycard");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        /// <summary>Raised by Quit, after OnApplicationQuit: the host ends the player.</summary>
        public static event Action quitting;
        public static void Quit()
        {
            Engine.Quit();
            quitting?.Invoke();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1920 by 1080, where Unity reports the size of the real window or
        /// display.
        /// </summary>
        public static int width { get; } = 1920;
        public static int height { get; } = 1080;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Landscape;
    }

    public static class ScreenCapture
    {
        /// <summary>No renderer: a blank texture of the screen's size.</summary>
        public static Texture2D CaptureScreenshotAsTexture() => new Texture2D(Screen.width, Screen.height);
    }

    public static class QualitySettings
    {
        /// <summary>
        /// The level names are fixed here, where Unity takes them from the project's quality
        /// settings.
        /// </summary>
        public static string[] names { get; } = { "Low", "Medium", "High" };
        static int s_Level = 2;
        public static int GetQualityLevel() => s_Level;
        /// <summary>
        /// applyExpensiveChanges is ignored and only the index is stored, clamped into the range of
        /// names.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) =>
            s_Level = Math.Max(0, Math.Min(index, names.Length - 1));
    }

    public static class SystemInfo
    {
        // This machine's id, as the OS keeps it.
        public static string deviceUniqueIdentifier
        {
            get
            {
                foreach (var f in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
                    if (File.Exists(f)) return File.ReadAllText(f).Trim();
                return Environment.MachineName;
            }
        }
    }

    public static class GUIUtility
    {
        /// <summary>
        /// This is only a field here; in Unity it reads and writes the system clipboard.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    public static class Debug
    {
        /// <summary>
        /// The context argument is ignored, and all three print only the message to standard error,
        /// without the stack trace that Unity's console keeps.
        /// </summary>
        public static void Log(object message, Object context = null) => Console.Error.WriteLine(message);
        public static void LogWarning(object message, Object context = null) => Console.Error.WriteLine("warning: " + message);
        public static void LogError(object message, Object context = null) => Console.Error.WriteLine("error: " + message);
    }

    /// <summary>
    /// Only Escape is defined here, where Unity's KeyCode names every key.
    /// </summary>
    public enum KeyCode { Escape }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<int> s_MouseDown = new HashSet<int>(), s_MouseHeld = new HashSet<int>();
        /// <summary>
        /// This is settable so the host can place the pointer; Unity's mousePosition is read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetMouseButtonDown(int button) => s_MouseDown.Contains(button);
        public static bool GetMouseButton(int button) => s_MouseHeld.Contains(button);
        /// <summary>The host presses a key: GetKeyDown is true for the next frame.</summary>
        public static void PressKey(KeyCode key) => s_Down.Add(key);
        public static void SetMouseButton(int button, bool held)
        {
            if (held && s_MouseHeld.Add(button)) s_MouseDown.Add(button);
            if (!held) s_MouseHeld.Remove(button);
        }
        internal static void EndFrame() { s_Down.Clear(); s_MouseDown.Clear(); }
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene s_Active = new Scene { name = "" };
        static string s_Pending;
        static AsyncOperation s_PendingOp;
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => s_Active;

        /// <summary>The load happens at the end of this frame.</summary>
        public static void LoadScene(string sceneName) { s_Pending = sceneName; s_PendingOp = null; }

        /// <summary>Progress rises to 0.9 over a few frames, then waits for allowSceneActivation.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            s_Pending = null;
            s_PendingOp = new AsyncOperation();
            s_PendingName = sceneName;
            return s_PendingOp;
        }
        static string s_PendingName;

        internal static void Process()
        {
            if (s_PendingOp != null)
            {
                var op = s_PendingOp;
                if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.3f);
                else if (op.allowSceneActivation)
                {
                    s_PendingOp = null;
                    Load(s_PendingName);
                    op.progress = 1;
                    op.isDone = true;
                }
            }
            if (s_Pending != null)
            {
                string name = s_Pending;
                s_Pending = null;
                Load(name);
            }
        }
        /// <summary>Loads a scene at once (the host uses it for the first scene).</summary>
        public static void Load(string sceneName)
        {
            Engine.UnloadScene();
            s_Active = new Scene { name = sceneName };
            sceneLoaded?.Invoke(s_Active, LoadSceneMode.Single);
        }
    }
}
