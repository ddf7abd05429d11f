// Stand-in for Unity's Instantiate: copies a hierarchy with its components. Engine components
// keep all their state; project scripts keep their serialized fields, as Unity copies them.
// References to objects inside the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject Clone(GameObject src, Transform parent, bool worldPositionStays)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root;
            Runtime.suspend++;
            try
            {
                root = CloneTree(src, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
                root.name = src.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, worldPositionStays);
            }
            finally { Runtime.suspend--; }
            Runtime.RefreshTree(root);
            return root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.activeSelfFlag = src.activeSelfFlag;
            go.placeholder = src.placeholder;
            go.childrenMade = src.childrenMade;
            go.tag = src.tag; go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components.Skip(1))
            {
                if (c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children.ToList())
            {
                if (child.destroyed) continue;
                GameObject cc = CloneTree(child.gameObject, map);
                Runtime.UnregisterRoot(cc);
                cc.transform.parentT = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(All))
                {
                    if (f.IsStatic || f.IsInitOnly || f.IsLiteral) continue;
                    if (t == typeof(Transform) && (f.Name == "parentT" || f.Name == "children")) continue;
                    if (t == typeof(Behaviour) || engine || IsSerialized(f))
                    {
                        object v = f.GetValue(src);
                        // Each UnityEvent field gets a new, empty event of its type, so the copy
                        // has no listeners, whereas Unity copies the event's persistent calls.
                        if (v is UnityEventBase && !engine) v = Activator.CreateInstance(v.GetType());
                        else if (v is UnityEventBase) v = Activator.CreateInstance(v.GetType());
                        else v = Remap(v, map);
                        f.SetValue(dst, v);
                    }
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return Serializable(f.FieldType);
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType) return IsEngineType(t) || t.IsSerializable;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsSerializable && !t.IsGenericType && !t.IsInterface && !t.IsAbstract;
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            var o = v as Object;
            if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            var arr = v as Array;
            if (arr != null)
            {
                var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
                return copy;
            }
            var list = v as IList;
            if (list != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return v;
        }
    }
}
