// Stand-in for the Unity engine: the frame loop (EngineHost, for the host and tests), scene bookkeeping,
// messages, Invoke and deferred destroy; Time, Screen, Input, Touch, KeyCode, Debug, Application.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// The host's side of the stand-in: runs frames and feeds input. Not the engine's public face.
    public static class EngineHost
    {
        static bool s_Touching;
        static Vector2 s_TouchPos;
        static readonly HashSet<KeyCode> s_PressedKeys = new HashSet<KeyCode>();

        /// One frame of that length: input, Awake-pending/Start, fixed steps (FixedUpdate, bodies,
        /// contacts), Update, due invokes, deferred destroys.
        public static void RunFrame(float seconds)
        {
            Input.s_Touching = s_Touching;
            Input.s_TouchPos = s_TouchPos;
            Input.s_KeysDown.Clear();
            Input.s_KeysDown.UnionWith(s_PressedKeys);
            s_PressedKeys.Clear();

            float delta = seconds * Time.timeScale;
            Time.s_UnscaledDeltaTime = seconds;
            Time.s_DeltaTime = delta;
            Time.s_Time += delta;

            Scene.StartPass();

            Scene.s_FixedAccumulator += delta;
            while (Scene.s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                Scene.s_FixedAccumulator -= Time.fixedDeltaTime;
                // Time.time keeps the frame's value through every fixed step here, unlike Unity,
                // where it returns Time.fixedTime inside FixedUpdate.
                Time.s_DeltaTime = Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in Scene.Scripts())
                    if (mb.m_Started && mb.isActiveAndEnabled) Scene.Send(mb, "FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
            }
            Time.s_DeltaTime = delta;

            // No LateUpdate follows Update in this stub, unlike Unity, which sends LateUpdate to
            // every active and enabled script after all Update calls of the frame.
            foreach (MonoBehaviour mb in Scene.Scripts())
                if (mb.m_Started && mb.isActiveAndEnabled) Scene.Send(mb, "Update");

            Scene.RunInvokes();
            Scene.ProcessDestroys();
            Input.s_KeysDown.Clear();
        }

        /// Finger down/held at the point (origin bottom-left) until Release.
        public static void Touch(Vector2 screenPoint) { s_Touching = true; s_TouchPos = screenPoint; }
        public static void Release() { s_Touching = false; }

        /// GetKeyDown(key) is true during the next RunFrame only.
        public static void PressKey(KeyCode key) { s_PressedKeys.Add(key); }

        /// A pointer click on that object: every click handler component in component order (Button and
        /// Toggle only when interactable, EventTrigger's PointerClick entries, a script's OnPointerClick).
        /// False if the object is inactive or none takes it.
        public static bool Click(GameObject target)
        {
            if (target == null || !target.activeInHierarchy) return false;
            bool took = false;
            EventSystems.PointerEventData data = new EventSystems.PointerEventData { position = s_TouchPos };
            // Only the target's own components are searched; Unity's input module hands a click to
            // the nearest object up the parent chain that has a click handler.
            foreach (Component c in target.m_Components.ToArray())
            {
                if (!(c is EventSystems.IPointerClickHandler handler) || !(c is Behaviour b) || !b.isActiveAndEnabled) continue;
                if (c is UI.Selectable s && !s.interactable) continue;
                took = true;
                try { handler.OnPointerClick(data); }
                catch (Exception e) { Debug.LogError(e); }
            }
            return took;
        }

        public static void ApplicationPause(bool paused) { SendAll("OnApplicationPause", typeof(bool), paused); }
        public static void ApplicationQuit() { SendAll("OnApplicationQuit", null, null); }

        static void SendAll(string message, Type argType, object arg)
        {
            foreach (MonoBehaviour mb in Scene.Scripts())
                if (mb.isActiveAndEnabled) Scene.Send(mb, message, argType, arg);
        }

        /// Destroys everything (no OnDestroy) and resets time, input, invokes, contacts, Camera.main and
        /// the PlayerPrefs cache.
        public static void ClearScene()
        {
            foreach (GameObject go in SceneObjects())
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            Scene.s_Roots.Clear();
            Scene.s_DestroyQueue.Clear();
            Scene.s_Invokes.Clear();
            Scene.s_FixedAccumulator = 0;
            Time.timeScale = 1;
            Time.s_Time = 0;
            Time.s_DeltaTime = 0;
            Time.s_UnscaledDeltaTime = 0;
            s_Touching = false;
            s_PressedKeys.Clear();
            Input.s_Touching = false;
            Input.s_KeysDown.Clear();
            Physics2D.s_Contacts.Clear();
            Camera.s_Main = null;
            PlayerPrefs.s_Cache = null;
        }

        /// Every object in the scene, inactive ones too: each root followed by its children depth-first in
        /// sibling order, then the next root.
        public static List<GameObject> SceneObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in Scene.s_Roots) Scene.AddTree(root, list);
            return list;
        }
    }

    internal static class Scene
    {
        internal class InvokeEntry { public MonoBehaviour target; public string method; public double due; public float rate; }

        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        internal static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        internal static double s_FixedAccumulator;
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void AddTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.m_Transform.m_Children) AddTree(child.m_GameObject, list);
        }

        internal static List<MonoBehaviour> Scripts()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in EngineHost.SceneObjects())
                foreach (Component c in go.m_Components)
                    if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        /// A message method by name, private or public, declared on the script's class or a base class.
        static MethodInfo Find(Type type, string name, Type argType)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo found)) return found;
            Type[] args = argType == null ? Type.EmptyTypes : new[] { argType };
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
            s_Methods[(type, name)] = found;
            return found;
        }

        /// Calls the message if the script has it; an exception is logged and the frame goes on.
        internal static void Send(MonoBehaviour mb, string name, Type argType = null, object arg = null)
        {
            MethodInfo m = Find(mb.GetType(), name, argType);
            if (m == null) return;
            try { m.Invoke(mb, argType == null ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        internal static void Awake(MonoBehaviour mb)
        {
            mb.m_Awoken = true;
            Send(mb, "Awake");
        }

        /// Awake for every script not yet awake in the active part of this subtree.
        internal static void WakeTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Awoken && !mb.IsDead && go.activeInHierarchy) Awake(mb);
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) WakeTree(child.m_GameObject);
        }

        internal static void StartPass()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in Scripts())
                {
                    if (mb.m_Started || !mb.isActiveAndEnabled) continue;
                    if (!mb.m_Awoken) Awake(mb);
                    if (mb.m_Started || !mb.isActiveAndEnabled) continue;
                    mb.m_Started = true;
                    any = true;
                    Send(mb, "Start");
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float rate)
        {
            s_Invokes.Add(new InvokeEntry { target = target, method = method, due = Time.s_Time + time, rate = rate });
        }

        /// Due invokes in time order (a missed repeat catches up); dead targets are dropped.
        internal static void RunInvokes()
        {
            double now = Time.s_Time + 1e-6;
            foreach (InvokeEntry e in s_Invokes.Where(e => e.due <= now).OrderBy(e => e.due).ToList())
                while (s_Invokes.Contains(e) && e.due <= now)
                {
                    if (e.rate > 0) e.due += e.rate;
                    else s_Invokes.Remove(e);
                    if (e.target.IsDead) s_Invokes.Remove(e);
                    else Send(e.target, e.method);
                }
        }

        internal static void ProcessDestroys()
        {
            while (true)
            {
                float now = Time.time + 1e-6f;
                List<KeyValuePair<Object, float>> due = s_DestroyQueue.Where(e => e.Value <= now).ToList();
                if (due.Count == 0) return;
                s_DestroyQueue.RemoveAll(e => e.Value <= now);
                foreach (KeyValuePair<Object, float> e in due) DestroyNow(e.Key);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.IsDead) return;
            if (obj is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                AddTree(go, tree);
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Send(mb, "OnDestroy");
                Transform parent = go.m_Transform.m_Parent;
                if (parent is not null) parent.m_Children.Remove(go.m_Transform);
                else if (go.m_InScene) s_Roots.Remove(go);
                foreach (GameObject g in tree)
                {
                    g.m_Destroyed = true;
                    foreach (Component c in g.m_Components) c.m_Destroyed = true;
                }
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb && mb.m_Awoken) Send(mb, "OnDestroy");
                comp.m_Destroyed = true;
                comp.m_GameObject.m_Components.Remove(comp);
            }
            else
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
        }
    }

    public static class Time
    {
        internal static float s_DeltaTime;
        internal static float s_UnscaledDeltaTime;
        internal static double s_Time;

        /// Scaled; 0.02 during fixed steps.
        public static float deltaTime { get { return s_DeltaTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// Scaled seconds since the start (or the last ClearScene).
        public static float time { get { return (float)s_Time; } }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1080 by 1920 here, unlike Unity, which reports the current
        /// window or display size in pixels.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        internal static bool s_Touching;
        internal static Vector2 s_TouchPos;
        internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

        /// <summary>
        /// At most one touch, with finger id 0, exists in this stub; Unity reports every finger on
        /// the screen.
        /// </summary>
        public static int touchCount { get { return s_Touching ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            if (!s_Touching || index != 0) throw new ArgumentException("Index out of bounds.");
            return new Touch { fingerId = 0, position = s_TouchPos };
        }

        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard error with line breaks turned into " | ", not to the Unity
        /// console, and carry no stack trace or context object.
        /// </summary>
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }

        /// One line each on standard error.
        static void Write(string prefix, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Error.WriteLine(prefix + text.Replace("\r", "").Replace("\n", " | "));
        }
    }

    public static class Application
    {
        /// GAME_SAVE_DIR if set, else the user's local application data folder + /game-save.
        public static string persistentDataPath
        {
            get
            {
                // The path comes from the GAME_SAVE_DIR environment variable or a fixed folder
                // here, unlike Unity, which builds it per platform from the project's company and
                // product name settings.
                string dir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
                if (!string.IsNullOrEmpty(dir)) return dir;
                return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-save");
            }
        }
    }
}
