// Stand-in for Unity's engine objects (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): a plain object tree with no renderer. Unity messages
// (Awake, Start, Update, ...) are found by name and run by the frame loop in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_Name = "";
        internal bool m_Destroyed;
        public virtual string name { get => m_Name; set => m_Name = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.m_Destroyed, bNull = b is null || b.m_Destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => o is Object other ? this == other : (o == null && m_Destroyed);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T t = Instantiate(original, null);
            // The rotation argument is ignored in this stub, while Unity also gives the copy that
            // rotation.
            GameObjectOf(t).transform.position = position;
            return t;
        }
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject src = GameObjectOf(original);
            GameObject copy = src.CloneTree(parent);
            copy.name = src.name + "(Clone)";
            if (parent == null) Engine.AddRoot(copy);
            copy.Activate();
            if (original is GameObject) return copy as T;
            int index = src.m_Components.IndexOf(original as Component);
            return copy.m_Components[index] as T;
        }
        static GameObject GameObjectOf(Object o) => o as GameObject ?? (o as Component).gameObject;

        public static void Destroy(Object obj, float t = 0)
        {
            // The delay t is ignored: the object is handed to the engine for destruction at once,
            // while Unity destroys it only after t seconds.
            if (obj != null) Engine.ToDestroy(obj);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            if (target == null) return;
            GameObject go = GameObjectOf(target).transform.root.gameObject;
            Engine.s_Kept.Add(go);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_InScene;
        readonly RectTransform m_Transform;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            // Every object gets a RectTransform here, even outside any UI, while Unity gives a
            // plain Transform to objects that are not part of a UI.
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (inScene) { m_InScene = true; Engine.AddRoot(this); }
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_InScene && !m_Destroyed && m_ActiveSelf &&
            (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (!was && activeInHierarchy) Activate();
            else if (was && !activeInHierarchy) Deactivate();
        }

        // Awake (once) and OnEnable on the components of this tree that are now active.
        internal void Activate()
        {
            if (!activeInHierarchy) return;
            foreach (var c in m_Components.ToArray())
                if (c is Behaviour b) b.Wake();
            foreach (Transform child in m_Transform.Children)
                child.gameObject.Activate();
        }
        internal void Deactivate()
        {
            foreach (Transform child in m_Transform.Children)
                if (child.gameObject.m_ActiveSelf) child.gameObject.Deactivate();
            foreach (var c in m_Components.ToArray())
                if (c is Behaviour b && b.m_Enabled && b.m_Awoken) Engine.Send(b, "OnDisable");
            Engine.StopCoroutines(this);   // as in Unity, an inactive object's coroutines end
        }

        public T AddComponent<T>() where T : Component => AddComponent(typeof(T)) as T;
        public Component AddComponent(Type type)
        {
            // Adding a Transform returns the existing one in this stub, while Unity adds none,
            // reports an error and returns null.
            if (typeof(Transform).IsAssignableFrom(type)) return m_Transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is Behaviour b && activeInHierarchy) b.Wake();
            return c;
        }
        public T GetComponent<T>() => m_Components.Where(c => !c.m_Destroyed).OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && go.m_InScene && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.m_Transform.Children) Collect(child.gameObject, list, includeInactive);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
        public bool CompareTag(string t) => tag == t;

        public static GameObject Find(string name)
        {
            // A name containing '/' is compared as one whole name here, while Unity reads it as a
            // path through the hierarchy.
            foreach (var go in Engine.AllObjects())
                if (go.activeInHierarchy && go.name == name)
                    return go;
            return null;
        }

        // Copies this tree (names, active flags, layout values and engine components).
        internal GameObject CloneTree(Transform parent)
        {
            var go = new GameObject(name, false) { m_ActiveSelf = m_ActiveSelf, tag = tag };
            go.m_InScene = true;
            m_Transform.CopyTo(go.m_Transform);
            if (parent != null) go.m_Transform.SetParentQuiet(parent);
            foreach (var c in m_Components)
            {
                if (c is Transform) continue;
                // Only components whose types come from these engine stubs are copied, so
                // components of other assemblies are left out of the copy, unlike Unity, whose
                // Instantiate copies every component.
                if (c.GetType().Assembly == typeof(Object).Assembly)
                {
                    var copy = c.CloneComponent();
                    copy.m_GameObject = go;
                    go.m_Components.Add(copy);
                }
            }
            foreach (Transform child in m_Transform.Children) child.gameObject.CloneTree(go.m_Transform);
            foreach (var c in go.m_Components) c.OnCloned();
            return go;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;
        public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();

        // Engine components are copied by Instantiate; events get fresh listener lists.
        internal Component CloneComponent()
        {
            var copy = (Component)MemberwiseClone();
            for (Type t = GetType(); t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) && f.GetValue(this) != null)
                        f.SetValue(copy, Activator.CreateInstance(f.FieldType));
            return copy;
        }
        // After a whole tree is copied: references to objects of the source tree may be re-pointed.
        internal virtual void OnCloned() { }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true, m_Awoken, m_Started;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_Awoken && gameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;

        internal void Wake()
        {
            if (m_Destroyed) return;
            if (!m_Awoken)
            {
                m_Awoken = true;
                Engine.Send(this, "Awake");
                Engine.s_Behaviours.Add(this);
            }
            if (m_Enabled && gameObject.activeInHierarchy) Engine.Send(this, "OnEnable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(routine);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(routine);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> Children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get => m_Parent; set => SetParent(value); }
        public Transform root => m_Parent == null ? this : m_Parent.root;
        public int childCount => Children.Count;
        public Transform GetChild(int index) => Children[index];
        public IEnumerator GetEnumerator() => Children.ToList().GetEnumerator();

        public Vector3 lossyScale => m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale);
        public Vector3 position
        {
            // Position ignores rotation here, as do lossyScale, TransformPoint and
            // InverseTransformPoint: only the parents' offsets and scales apply, while Unity also
            // turns each point by every parent's rotation.
            get => m_Parent == null ? localPosition : m_Parent.position + Vector3.Scale(m_Parent.lossyScale, localPosition);
            set => localPosition = m_Parent == null ? value : Vector3.Scale(value - m_Parent.position, Inverse(m_Parent.lossyScale));
        }
        static Vector3 Inverse(Vector3 v) => new Vector3(v.x == 0 ? 0 : 1 / v.x, v.y == 0 ? 0 : 1 / v.y, v.z == 0 ? 0 : 1 / v.z);
        public Vector3 eulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public void Translate(Vector3 translation) => position += translation;
        public Vector3 TransformPoint(Vector3 local) => position + Vector3.Scale(lossyScale, local);
        public Vector3 InverseTransformPoint(Vector3 world) => Vector3.Scale(world - position, Inverse(lossyScale));

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            SetParentQuiet(p);
            if (worldPositionStays) position = world;
            if (!was && gameObject.activeInHierarchy) gameObject.Activate();
            else if (was && !gameObject.activeInHierarchy) gameObject.Deactivate();
        }
        internal void SetParentQuiet(Transform p)
        {
            if (m_Parent != null) m_Parent.Children.Remove(this);
            else Engine.s_Roots.Remove(gameObject);
            m_Parent = p;
            if (p != null) { p.Children.Add(this); gameObject.m_InScene = p.gameObject.m_InScene; }
            else if (gameObject.m_InScene) Engine.AddRoot(gameObject);
        }
        public int GetSiblingIndex() => m_Parent == null ? 0 : m_Parent.Children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null) return;
            m_Parent.Children.Remove(this);
            m_Parent.Children.Insert(Math.Max(0, Math.Min(index, m_Parent.Children.Count)), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        // A path of names joined by '/', one level each.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.Children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        internal virtual void CopyTo(Transform t)
        {
            t.localPosition = localPosition; t.localScale = localScale; t.localRotation = localRotation;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set { Vector2 d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set { Vector2 d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
        }
        // The size of the rect: the parent's size between the anchors plus sizeDelta.
        public Rect rect
        {
            get
            {
                Vector2 parentSize = parent is RectTransform p ? p.rect.size : new Vector2(Screen.width, Screen.height);
                Vector2 size = Vector2.Scale(parentSize, anchorMax - anchorMin) + sizeDelta;
                return new Rect(-size.x * pivot.x, -size.y * pivot.y, size.x, size.y);
            }
        }
        internal override void CopyTo(Transform t)
        {
            base.CopyTo(t);
            var r = (RectTransform)t;
            r.anchorMin = anchorMin; r.anchorMax = anchorMax; r.pivot = pivot; r.sizeDelta = sizeDelta;
        }
    }
}
