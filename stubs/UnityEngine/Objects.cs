// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class Object
    {
        string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        /// A destroyed object, or a component of a destroyed GameObject, is "dead" and compares equal to null.
        internal virtual bool IsDead { get { return m_Destroyed; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.IsDead; }
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public override string ToString() { return m_Name; }

        public static Object Instantiate(Object original, Transform parent) { return Prefab.Instantiate(original, parent); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Prefab.Instantiate(original, parent); }

        /// Deferred to the end of the frame; with t > 0, t seconds of scaled time later.
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            Scene.s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }
    }

    public class GameObject : Object
    {
        internal Transform m_Transform;
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_InScene;
        internal System.Text.Json.JsonElement m_PrefabNode;
        internal bool m_IsAsset;

        /// <summary>
        /// Any string is accepted here, unlike Unity, which rejects a tag that is not defined in
        /// the project's tag list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name) : this(name, false, true) { }

        internal GameObject(string name, bool rect, bool inScene)
        {
            this.name = name;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            m_InScene = inScene;
            if (inScene) Scene.s_Roots.Add(this);
        }

        public Transform transform
        {
            get
            {
                if (m_Destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
                return m_Transform;
            }
        }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || m_Destroyed) return false;
                Transform p = m_Transform.m_Parent;
                return p is not null ? p.m_GameObject.activeInHierarchy : m_InScene;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            // Neither OnEnable nor OnDisable is sent on activation changes in this stub, unlike
            // Unity; newly active scripts get Awake here and Start in the next frame's start pass.
            if (value && activeInHierarchy) Scene.WakeTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T), true); }

        internal Component AddComponent(Type type, bool wake)
        {
            Component c;
            Component.s_Owner = this;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { throw e.InnerException; }
            finally { Component.s_Owner = null; }
            m_Components.Add(c);
            if (wake && c is MonoBehaviour mb && activeInHierarchy) Scene.Awake(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            for (int i = 0; i < m_Components.Count; i++)
                if (m_Components[i] is T t) return t;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components)
                if (c is T t) list.Add(t);
            foreach (Transform child in go.m_Transform.m_Children)
                Collect(child.m_GameObject, includeInactive, list);
        }
    }

    public class Component : Object
    {
        [ThreadStatic] internal static GameObject s_Owner;
        internal GameObject m_GameObject;

        public Component() { m_GameObject = s_Owner; }

        internal override bool IsDead { get { return m_Destroyed || ReferenceEquals(m_GameObject, null) || m_GameObject.m_Destroyed; } }

        public GameObject gameObject
        {
            get
            {
                if (IsDead) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
                return m_GameObject;
            }
        }
        public Transform transform { get { return gameObject.m_Transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting this sends no OnEnable or OnDisable in this stub, unlike Unity, which sends them
        /// when the value changes on an active object.
        /// </summary>
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled { get { return !IsDead && enabled && m_GameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;

        public void Invoke(string methodName, float time) { Scene.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Scene.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { Scene.s_Invokes.RemoveAll(e => ReferenceEquals(e.target, this) && e.method == methodName); }
    }
}
