// Stand-in for the Unity engine: Transform and RectTransform (2D: rotation about z only).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal float m_Angle;
        internal Vector3 m_LocalScale = Vector3.one;

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            GameObject go = m_GameObject;
            Vector3 wp = position, ws = lossyScale;
            float wa = WorldAngle;
            if (m_Parent is not null) m_Parent.m_Children.Remove(this);
            else if (go.m_InScene) Scene.s_Roots.Remove(go);
            m_Parent = parent;
            if (parent is not null) { parent.m_Children.Add(this); go.m_InScene = false; }
            else { go.m_InScene = true; Scene.s_Roots.Add(go); }
            if (worldPositionStays)
            {
                position = wp;
                m_Angle = wa - (parent is not null ? parent.WorldAngle : 0);
                m_LocalScale = Div(ws, parent is not null ? parent.lossyScale : Vector3.one);
            }
            if (go.activeInHierarchy) Scene.WakeTree(go);
        }

        public int childCount { get { return m_Children.Count; } }
        /// <summary>
        /// A bad index throws the list's ArgumentOutOfRangeException here, whereas Unity throws a
        /// UnityException.
        /// </summary>
        public Transform GetChild(int index) { return m_Children[index]; }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Vector3 position
        {
            get { return m_Parent is null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent is null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = m_LocalScale;
                for (Transform p = m_Parent; p is not null; p = p.m_Parent)
                    s = new Vector3(s.x * p.m_LocalScale.x, s.y * p.m_LocalScale.y, s.z * p.m_LocalScale.z);
                return s;
            }
        }

        /// Only z is kept; it reads back in 0..360 as in the engine.
        public Vector3 localEulerAngles
        {
            get { float a = m_Angle % 360f; return new Vector3(0, 0, a < 0 ? a + 360f : a); }
            set { m_Angle = value.z; }
        }

        internal float WorldAngle { get { return m_Parent is null ? m_Angle : m_Angle + m_Parent.WorldAngle; } }

        /// The x axis in world space; setting it turns the object so its x axis points along the vector.
        public Vector3 right
        {
            get { float a = WorldAngle * Mathf.Deg2Rad; return new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0); }
            set { m_Angle = Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg - (m_Parent is not null ? m_Parent.WorldAngle : 0); }
        }

        public Vector3 up
        {
            get { float a = WorldAngle * Mathf.Deg2Rad; return new Vector3(-Mathf.Sin(a), Mathf.Cos(a), 0); }
        }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.Self ? Rot(translation, WorldAngle) : translation;
        }

        /// <summary>
        /// x and y of eulers are ignored here, unlike Unity, which turns about all three axes.
        /// </summary>
        public void Rotate(Vector3 eulers) { m_Angle += eulers.z; }

        /// Rotation about the z axis only (the sign of axis.z gives the direction).
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            if (axis.z == 0) return;
            float a = axis.z > 0 ? angle : -angle;
            position = point + Rot(position - point, a);
            m_Angle += a;
        }

        internal Vector3 TransformPoint(Vector3 v)
        {
            Vector3 p = m_LocalPosition + Rot(new Vector3(v.x * m_LocalScale.x, v.y * m_LocalScale.y, v.z * m_LocalScale.z), m_Angle);
            return m_Parent is null ? p : m_Parent.TransformPoint(p);
        }

        internal Vector3 InverseTransformPoint(Vector3 w)
        {
            Vector3 p = m_Parent is null ? w : m_Parent.InverseTransformPoint(w);
            return Div(Rot(p - m_LocalPosition, -m_Angle), m_LocalScale);
        }

        static Vector3 Rot(Vector3 v, float degrees)
        {
            if (degrees == 0) return v;
            double a = degrees * Math.PI / 180.0, c = Math.Cos(a), s = Math.Sin(a);
            return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
        }

        static Vector3 Div(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
    }
}
