// Stand-in for the Unity engine's Object.Instantiate: clones a whole hierarchy with its
// components. Serialized fields are copied (public or [SerializeField] in game scripts, all fields
// in the stand-ins' own components), and references into the original point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    static class Cloner
    {
        static readonly Assembly stubs = typeof(Cloner).Assembly;
        static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

        public static T Clone<T>(T original) where T : Object
        {
            GameObject srcRoot = original is Component oc ? oc.gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component src, Component dst)>();
            GameObject root = CloneTree(srcRoot, null, map, pairs);
            root.name = srcRoot.name + "(Clone)";
            foreach (var (src, dst) in pairs) CopyFields(src, dst, map);
            var wake = new List<MonoBehaviour>();
            foreach (var (_, dst) in pairs)
                if (dst is MonoBehaviour mb) wake.Add(mb);
            bool wasBuilding = Host.building;
            Host.building = true;
            foreach (MonoBehaviour mb in wake) Host.AddBehaviour(mb);
            Host.building = wasBuilding;
            if (!wasBuilding) Host.EndBuild();
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            bool rect = src.transform is RectTransform;
            var go = new GameObject(src.name, rect ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.layer = src.layer;
            go.active = src.active;
            map[src] = go;
            map[src.transform] = go.transform;
            Transform st = src.transform, dt = go.transform;
            if (parent != null)
            {
                Host.RemoveRoot(go);
                dt.parentT = parent;
                parent.children.Add(dt);
            }
            dt.localPosition = st.localPosition;
            dt.localScale = st.localScale;
            dt.localEulerAngles = st.localEulerAngles;
            if (rect)
            {
                var sr = (RectTransform)st;
                var dr = (RectTransform)dt;
                dr.pivot = sr.pivot; dr.sizeDelta = sr.sizeDelta; dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax;
                dt.localPosition = st.localPosition;
            }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in st.children) CloneTree(child.gameObject, dt, map, pairs);
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).enabled = sb.enabled;
            for (Type t = src.GetType(); t != null && !engineBases.Contains(t); t = t.BaseType)
            {
                bool own = t.Assembly == stubs;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (!own && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    if (!own && !Serializable(f.FieldType)) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            // Arrays of arrays and lists of lists pass here, because the element type is checked
            // recursively, while Unity does not serialize nested collections at all.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            // Any struct is copied here even without [Serializable], while Unity serializes a
            // custom struct only if it is marked [Serializable].
            return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case UnityEventBase e: return e.CloneFor(map);
                case Array a when a.Rank == 1:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(Remap(item, map));
                    return copy;
                // An instance of a serializable class is shared with the original here, and
                // references inside it or inside a struct are not remapped, while Unity gives the
                // clone its own deep copy with references into the original pointing at the
                // copies.
                default: return value;
            }
        }
    }
}
