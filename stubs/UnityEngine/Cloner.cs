// Stand-in for Unity's serializer as Instantiate and the scene loader use it: serialized fields are
// deep-copied, references into the cloned hierarchy point at the clones, and new objects are filled.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static IEnumerable<FieldInfo> Serialized(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        static bool IsPlainSerializable(Type t) => t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
            && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null;

        /// <summary>As Unity's loader: null arrays and lists become empty, null [Serializable] plain objects are created.</summary>
        internal static void FillSerialized(object obj) => Fill(obj, new HashSet<Type>());

        static void Fill(object obj, HashSet<Type> path)
        {
            if (!path.Add(obj.GetType())) return;
            foreach (var f in Serialized(obj.GetType()))
            {
                if (f.GetValue(obj) != null) continue;
                var t = f.FieldType;
                if (t.IsArray) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(obj, Activator.CreateInstance(t));
                else if (IsPlainSerializable(t) && !path.Contains(t))
                {
                    var value = Activator.CreateInstance(t);
                    Fill(value, path);
                    f.SetValue(obj, value);
                }
            }
            path.Remove(obj.GetType());
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, (Vector3, Quaternion)? pose)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject ?? (original as Component)?.gameObject;
            // An asset that is neither a GameObject nor a Component, such as a ScriptableObject,
            // comes back here as the same instance. Unity's Instantiate returns a new copy of it.
            if (source == null) return original;
            var map = new Dictionary<object, object>();
            var clone = CloneTree(source, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            clone.name = source.name + "(Clone)";
            var t = clone.transform;
            if (pose is (Vector3 p, Quaternion r)) { t.SetParent(parent, false); t.position = p; t.rotation = r; }
            else if (parent != null) t.SetParent(parent, worldSpace);
            foreach (var go in map.Values.OfType<GameObject>().ToArray())
                if (go.activeInHierarchy) foreach (var c in go.components.ToArray()) Engine.Wake(c);
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, keptOnLoad = false };
            if (!source.activeSelf) go.SetActive(false);
            map[source] = go;
            var (st, t) = (source.transform, go.transform);
            map[st] = t;
            foreach (var f in typeof(RectTransform).GetFields(Fields).Concat(typeof(Transform).GetFields(Fields)))
                if (f.FieldType.IsValueType) f.SetValue(t, f.GetValue(st));
            foreach (var c in source.components.Skip(1).Where(c => !c.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObjectRef = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st) CloneTree(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in Serialized(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map));
        }

        static object Copy(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case string _: return value;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                // Delegates are carried over here, and any target inside the cloned hierarchy is
                // rebound to its copy. Unity's serializer does not serialize delegate fields, so
                // Unity does not copy them this way.
                case Delegate d:
                    return d.GetInvocationList().Select(x => x.Target is Object o && map.TryGetValue(o, out var target)
                        ? Delegate.CreateDelegate(x.GetType(), target, x.Method) : x).Aggregate(Delegate.Combine);
            }
            var type = value.GetType();
            if (map.TryGetValue(value, out var done)) return done;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (var item in list) copy.Add(Copy(item, map));
                return copy;
            }
            // Structs are returned as they are, so reference fields inside a serializable struct
            // still point at the original's lists and objects. Unity's serializer copies such
            // nested fields as well.
            if (type.IsValueType) return value;
            if (type.IsDefined(typeof(SerializableAttribute), false))
            {
                var copy = type.GetConstructor(Fields, Type.EmptyTypes) != null ? Activator.CreateInstance(type, true)
                    : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                map[value] = copy;
                CopyFields(value, copy, map);
                return copy;
            }
            // A reference to a class without [Serializable] is shared with the original here.
            // Unity does not serialize such a field, so it does not hand the original's reference
            // to the clone.
            return value;
        }
    }
}
