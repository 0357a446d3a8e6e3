/*
 * Provides lazily created single instances: a plain-class version built with new T(), and
 * MonoBehaviour versions that attach the instance as a component to one persistent GameObject
 * named "UnitySingletonObj".
 */
using System;
using UnityEngine;
using Object = System.Object;

namespace MyCore
{
    public class Singleton<T> where T : new()
    {
        protected static T _instance;

        public static T Instance
        {
            get
            {
                // The instance is made on the first read of Instance and reused afterwards;
                // nothing here resets it.
                if (_instance == null)
                {
                    _instance = new T();
                }

                return _instance;
            }
        }

        protected Singleton()
        {
        }
    }

    public class UnitySingleton<T> : MonoBehaviour where T : Component
    {
        protected static GameObject go;
        protected static T _instance;

        public static T Instance
        {
            get
            {
                // Each T has its own static go, but the lookup by name makes all UnitySingleton
                // types share the same host object. DontDestroyOnLoad keeps that object alive
                // across scene loads.
                if (go == null)
                {
                    go = GameObject.Find("UnitySingletonObj");
                    if (go == null)
                    {
                        go = new GameObject("UnitySingletonObj");
                    }

                    DontDestroyOnLoad(go);
                }

                if (_instance == null)
                {
                    // Looks for a T already on the host before adding one, so a component placed
                    // there earlier is picked up instead of duplicated.
                    _instance = go.GetComponent<T>();
                    if (_instance == null)
                    {
                        _instance = go.AddComponent<T>();
                    }
                }

                return _instance;
            }
        }

        protected UnitySingleton()
        {
        }
    }

    /// <summary>
    /// 简洁泛型模式
    /// </summary>
    public class MySingleton
    {
        private static T Instance<T>(ref T obj) where T : new()
        {
            if (obj == null)
            {
                obj = new T();
            }

            return obj;
        }
    }

    public class MyUnitySingleton : MonoBehaviour
    {
        private static GameObject m_root;

        private static T Instance<T>(ref T obj) where T : Component
        {
            if (obj == null)
            {
                if (m_root == null)
                {
                    m_root = GameObject.Find("UnitySingletonObj");
                    if (m_root == null)
                    {
                        m_root = new GameObject("UnitySingletonObj");
                    }

                    DontDestroyOnLoad(m_root);
                }

                // Unlike UnitySingleton, this always adds a new component when the passed field is
                // null, without looking for one already on the host.
                obj = m_root.AddComponent<T>();
            }

            return obj;
        }
    }
}
