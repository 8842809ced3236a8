// Stand-in for the Unity engine: prefabs as plain JSON trees, built fresh on every Instantiate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Prefab
    {
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        static readonly string[] s_EngineNamespaces = { "UnityEngine", "UnityEngine.UI", "UnityEngine.EventSystems" };
        static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };

        /// Builds a copy of a prefab loaded with Resources.Load under the parent (keeping its local values),
        /// then sends Awake to the copy's scripts that are active in hierarchy.
        internal static Object Instantiate(Object original, Transform parent)
        {
            if (!(original is GameObject prefab) || !prefab.m_IsAsset)
                throw new NotSupportedException("Only prefabs loaded with Resources.Load can be instantiated.");
            // Each copy is rebuilt from the stored JSON, not from the prefab object as it now is.
            // Changes made to a loaded prefab at run time therefore do not reach its copies,
            // unlike Unity, which clones the object's current state.
            GameObject copy = Build(prefab.m_PrefabNode, new Dictionary<string, List<UI.Toggle>>());
            copy.m_Transform.SetParent(parent, false);
            return copy;
        }

        static GameObject Build(JsonElement node, Dictionary<string, List<UI.Toggle>> groups)
        {
            JsonElement[] components = node.TryGetProperty("components", out JsonElement cs) ? cs.EnumerateArray().ToArray() : new JsonElement[0];
            bool rect = components.Any(c => c.GetProperty("type").GetString() == "RectTransform");
            GameObject go = new GameObject(node.GetProperty("name").GetString(), rect, false);
            if (node.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            if (node.TryGetProperty("active", out JsonElement active)) go.m_ActiveSelf = active.GetBoolean();
            if (node.TryGetProperty("pos", out JsonElement pos)) go.m_Transform.m_LocalPosition = Vector(pos);
            if (node.TryGetProperty("scale", out JsonElement scale)) go.m_Transform.m_LocalScale = Vector(scale, 1);
            if (node.TryGetProperty("rot", out JsonElement rot)) go.m_Transform.m_Angle = rot.GetSingle();

            foreach (JsonElement c in components)
            {
                string typeName = c.GetProperty("type").GetString();
                Object target;
                if (typeName == "RectTransform" || typeName == "Transform") target = go.m_Transform;
                else
                {
                    Type type = FindType(typeName);
                    if (type == null) { Debug.LogWarning("Prefab " + go.name + ": unknown component type " + typeName); continue; }
                    target = go.AddComponent(type, false);
                }
                foreach (JsonProperty p in c.EnumerateObject())
                    if (p.Name != "type") Set(target, p, groups);
            }

            if (node.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement child in children.EnumerateArray())
                    Build(child, groups).m_Transform.SetParent(go.m_Transform, false);
            return go;
        }

        /// An engine type first, then a game class (global namespace) in the loaded assemblies.
        static Type FindType(string name)
        {
            if (s_Types.TryGetValue(name, out Type found)) return found;
            found = typeof(Object).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && s_EngineNamespaces.Contains(t.Namespace) && typeof(Component).IsAssignableFrom(t));
            if (found == null)
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type t = a.GetType(name);
                    if (t != null && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
                }
            if (found != null) s_Types[name] = found;
            return found;
        }

        static void Set(Object target, JsonProperty p, Dictionary<string, List<UI.Toggle>> groups)
        {
            if (target is Animation anim && p.Name == "clips")
            {
                foreach (JsonProperty clip in p.Value.EnumerateObject())
                    anim.m_Clips[clip.Name] = new AnimationState { name = clip.Name, length = clip.Value.GetSingle() };
                return;
            }
            if (target is UI.Toggle toggle && p.Name == "group")
            {
                string key = p.Value.GetString();
                if (!groups.TryGetValue(key, out List<UI.Toggle> group)) groups[key] = group = new List<UI.Toggle>();
                group.Add(toggle);
                toggle.m_Group = group;
                return;
            }
            if (target is UI.Toggle toggle2 && p.Name == "isOn") { toggle2.m_IsOn = p.Value.GetBoolean(); return; }

            Type type = target.GetType();
            PropertyInfo pi = type.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance);
            FieldInfo fi = pi == null ? type.GetField(p.Name, BindingFlags.Public | BindingFlags.Instance) : null;
            if ((pi == null || !pi.CanWrite) && fi == null)
            {
                Debug.LogWarning("Prefab: " + type.Name + " has no public field or property " + p.Name);
                return;
            }
            object value = Convert(p.Value, pi != null ? pi.PropertyType : fi.FieldType);
            if (pi != null) pi.SetValue(target, value);
            else fi.SetValue(target, value);
        }

        static object Convert(JsonElement e, Type t)
        {
            if (t == typeof(float)) return e.GetSingle();
            if (t == typeof(int)) return e.GetInt32();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t == typeof(string)) return e.GetString();
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt32());
            if (t == typeof(Vector3)) return Vector(e);
            if (t == typeof(Vector2)) return (Vector2)Vector(e);
            if (t == typeof(Color)) return ParseColor(e.GetString());
            if (typeof(Object).IsAssignableFrom(t) && e.ValueKind == JsonValueKind.String) return Resources.Load(e.GetString(), t);
            return JsonSerializer.Deserialize(e.GetRawText(), t, s_Options);
        }

        /// [x, y] or [x, y, z]; a missing z takes the default.
        static Vector3 Vector(JsonElement e, float z = 0)
        {
            float[] v = e.EnumerateArray().Select(x => x.GetSingle()).ToArray();
            return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : z);
        }

        /// "rrggbb" or "rrggbbaa".
        static Color ParseColor(string hex)
        {
            float Channel(int i) { return System.Convert.ToInt32(hex.Substring(i, 2), 16) / 255f; }
            return new Color(Channel(0), Channel(2), Channel(4), hex.Length >= 8 ? Channel(6) : 1f);
        }
    }
}
