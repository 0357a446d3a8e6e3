/*
 * Keeps returned objects in a list and hands them back before creating new ones, with optional
 * hooks that run at creation, on reuse and on return. UguiPool sets those hooks from a prefab and
 * a parent Transform, so interface items are instantiated under the root, hidden when stored and
 * shown again when reused.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MyCore
{
    public class ObjectPool<T> where T : class, new()
    {
        protected List<T> m_objectStack;
        public UnityAction<T> ResetAction;
        public UnityAction<T> InitAction;
        public UnityAction<T> StoreAction;
        public InstantiateObject<T> InstantiateAction;

        public ObjectPool(int initialBufferSize, InstantiateObject<T> instantiateObjectAction = null,
            UnityAction<T> initAction = null, UnityAction<T> storeAction = null, UnityAction<T> resetAction = null)
        {
            // The size is only the list's starting capacity; the pool never caps how many objects
            // it holds.
            m_objectStack = new List<T>(initialBufferSize);
            ResetAction = resetAction;
            InitAction = initAction;
            StoreAction = storeAction;
            InstantiateAction = instantiateObjectAction;
        }

        public T New()
        {
            T t;

            if (m_objectStack.Count > 0)
            {
                // Takes the oldest stored item first, and RemoveAt(0) shifts the remaining
                // entries. ResetAction runs only on reused objects, while InitAction runs only on
                // newly made ones.
                t = m_objectStack[0];
                m_objectStack.RemoveAt(0);
                if (ResetAction != null)
                    ResetAction.Invoke(t);
            }
            else
            {
                if (InstantiateAction != null)
                    t = InstantiateAction();
                else
                    t = new T();

                if (InitAction != null)
                    InitAction(t);
            }

            return t;
        }

        public void Store(T obj)
        {
            // A second Store of the same object is ignored, so New can't hand it out twice; the
            // check scans the whole list.
            if (m_objectStack.Contains(obj))
            {
                return;
            }

            m_objectStack.Add(obj);

            if (StoreAction != null)
                StoreAction(obj);
        }

        public void Store(IEnumerable<T> obj)
        {
            foreach (var item in obj)
            {
                Store(item);
            }
        }
    }

    public class UguiPool<T> : ObjectPool<T> where T : UguiExtend, new()
    {
        private Transform m_Root;
        private GameObject m_Prefab;

        /// <summary>
        /// Replaces the base hooks with the three methods below, so a UguiPool needs only the
        /// prefab and the root.
        /// </summary>
        public UguiPool(GameObject prefab, Transform root) : base(10)
        {
            m_Prefab = prefab;
            m_Root = root;
            ResetAction = Reset;
            StoreAction = Store;
            InstantiateAction = Instant;
        }

        private T Instant()
        {
            // Adds a new T component to the fresh prefab instance, so the prefab itself does not
            // need to carry T.
            return GameObject.Instantiate(m_Prefab, m_Root).AddComponent<T>();
        }

        private void Store(UguiExtend ex)
        {
            ex.transform.SetParent(m_Root);
            ex.SetActive(false, true);
        }

        private void Reset(UguiExtend ex)
        {
            ex.SetActive(true, true);
        }
    }

    //物体实例化
    public delegate T InstantiateObject<T>() where T : class, new();
}
