// Stand-in for the Unity engine: events, UI widgets, Animation, Camera, Canvas and the pointer-click event
// system. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void Invoke() { foreach (UnityAction call in m_Calls.ToArray()) call(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        /// The RectTransform (if any) takes the sprite's pixel size.
        public void SetNativeSize()
        {
            if (sprite != null && transform is RectTransform rt) rt.sizeDelta = sprite.m_Size;
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        internal bool m_IsOn;
        /// The toggles of one prefab copy that share a group name.
        internal List<Toggle> m_Group;

        /// A change fires onValueChanged; turning one of a group on turns the others off first.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                // Turning off the only toggle of a group that is on works here. Unity's
                // ToggleGroup, which by default does not allow switching off, sets it back on.
                m_IsOn = value;
                if (value && m_Group != null)
                    foreach (Toggle other in m_Group.ToArray())
                        if (!ReferenceEquals(other, this) && other.m_IsOn) other.isOn = false;
                onValueChanged.Invoke(value);
            }
        }

        /// Flips it, except that an "on" toggle of a group stays on.
        public void OnPointerClick(PointerEventData eventData)
        {
            if (!isActiveAndEnabled || !interactable || (m_IsOn && m_Group != null)) return;
            isOn = !m_IsOn;
        }
    }

    public class Slider : Selectable
    {
        float m_Value;
        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;
        /// <summary>
        /// Setting value only clamps it: no event is invoked, and a later change to minValue or
        /// maxValue leaves it unclamped. Unity's Slider fires onValueChanged on a change and clamps
        /// again when the bounds move.
        /// </summary>
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, minValue, maxValue); } }
    }
}

namespace UnityEngine
{
    public class AnimationState
    {
        public string name { get; internal set; }
        public float length { get; internal set; }
    }

    /// Clips are names with lengths (from the prefab); playing one only marks it playing for its length.
    public class Animation : Behaviour
    {
        internal readonly Dictionary<string, AnimationState> m_Clips = new Dictionary<string, AnimationState>();
        AnimationState m_Playing;
        double m_Start;

        public AnimationState this[string name] { get { m_Clips.TryGetValue(name, out AnimationState s); return s; } }

        public bool isPlaying { get { return m_Playing != null && Time.s_Time - m_Start < m_Playing.length; } }

        public bool Play(string animation)
        {
            if (!m_Clips.TryGetValue(animation, out AnimationState s))
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            m_Playing = s;
            m_Start = Time.s_Time;
            return true;
        }

        public void Stop() { m_Playing = null; }
    }

    /// Orthographic, looking down -z, no rotation.
    public class Camera : Behaviour
    {
        internal static Camera s_Main;

        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; }

        /// The active camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                if (s_Main != null && s_Main.isActiveAndEnabled && s_Main.tag == "MainCamera") return s_Main;
                s_Main = null;
                foreach (GameObject go in EngineHost.SceneObjects())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return s_Main = cam;
                }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float k = Screen.height / 2f / orthographicSize;
            return new Vector3((position.x - c.x) * k + Screen.width / 2f, (position.y - c.y) * k + Screen.height / 2f, position.z - c.z);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public static class RectTransformUtility
    {
        /// Screen point minus the screen centre is the canvas point (canvases sit at the origin, scale 1);
        /// then into the rect's own local space. Always true.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f, 0));
            return true;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7,
        UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14,
        Submit = 15, Cancel = 16,
    }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class EventTrigger : MonoBehaviour, IPointerClickHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers { get; set; } = new List<Entry>();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Entries for any other event type never fire in this stub, since only clicks reach
            // it. Unity's EventTrigger calls them on their own pointer and selection events.
            foreach (Entry entry in triggers.ToArray())
                if (entry.eventID == EventTriggerType.PointerClick) entry.callback.Invoke(eventData);
        }
    }
}
