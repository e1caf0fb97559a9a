// Stand-in for the Unity engine (Instantiate's copy of serialized data): not the engine; enough for the game's scripts to run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Copies what Unity would serialize: public and [SerializeField] fields (inherited private ones
    // too) of serializable types; engine types keep all their fields. References to objects inside
    // the cloned hierarchy are remapped to the clone, others stay shared.
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly engine = typeof(Object).Assembly;

        public static Object Clone(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var comp = original as Component;
            var srcGo = comp != null ? comp.gameObject : original as GameObject;
            if (srcGo == null) return CloneAsset(original);

            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = CreateTree(srcGo, null, map, pairs);
            foreach (var p in pairs)
            {
                var cb = p.Key as ISerializationCallbackReceiver;
                // Only MonoBehaviour components get these callbacks; Unity also sends them to
                // nested serializable objects that implement the interface, which are copied here
                // without them.
                if (cb != null && p.Key is MonoBehaviour) cb.OnBeforeSerialize();
                CopyFields(p.Key, p.Value, map, 0);
            }
            root.transform.localPosition = srcGo.transform.position;
            root.transform.localRotation = srcGo.transform.rotation;
            root.name = srcGo.name + "(Clone)";
            foreach (var p in pairs)
            {
                var cb = p.Value as ISerializationCallbackReceiver;
                if (cb != null && p.Value is MonoBehaviour) cb.OnAfterDeserialize();
            }
            root.RefreshActive();
            Object result;
            map.TryGetValue(original, out result);
            return result;
        }

        static GameObject CreateTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name, src.activeSelf) { layer = src.layer, tag = src.tag };
            if (parent != null) { go.transform.parentTr = parent; parent.children.Add(go.transform); }
            map[src] = go;
            foreach (var c in src.components)
            {
                if (c.destroyed) continue;
                Component copy = c as Transform == null ? (Component)Activator.CreateInstance(c.GetType(), true) : go.transform;
                if (copy != go.transform) go.Attach(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var ch in src.transform.children.ToArray())
                if (!ch.destroyed) CreateTree(ch.gameObject, go.transform, map, pairs);
            return go;
        }

        static Object CloneAsset(Object original)
        {
            Object copy;
            if (original is ScriptableObject)
            {
                copy = (Object)Activator.CreateInstance(original.GetType(), true);
                var map = new Dictionary<Object, Object> { { original, copy } };
                CopyFields(original, copy, map, 0);
            }
            else
            {
                copy = original.CloneRaw();
                foreach (var f in AllFields(original.GetType()))
                {
                    var v = f.GetValue(copy);
                    if (v is Array) f.SetValue(copy, ((Array)v).Clone());
                    else if (v is IDictionary || v is IList) f.SetValue(copy, Activator.CreateInstance(v.GetType(), v));
                }
            }
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static bool IsEngineType(Type t) { return t.Assembly == engine && t.Namespace == "UnityEngine"; }

        static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] result;
            if (fieldCache.TryGetValue(type, out result)) return result;
            var list = new List<FieldInfo>();
            foreach (var f in AllFields(type))
            {
                if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral) continue;
                if (IsEngineType(f.DeclaringType) ||
                    (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType, true))
                    list.Add(f);
            }
            return fieldCache[type] = list.ToArray();
        }

        static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEngineType(t)) return true;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowCollection && IsSerializable(t.GetGenericArguments()[0], false);
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && !t.IsAbstract
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            var o = v as Object;
            if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || IsEngineType(t)) return v;
            if (depth > 10) return null;
            var arr = v as Array;
            if (arr != null)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (v is IDictionary) return Activator.CreateInstance(t, v);
            var list = v as IList;
            if (list != null && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in list) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (t.IsValueType) { CopyFields(v, v, map, depth + 1); return v; }
            var inst = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, inst, map, depth + 1);
            return inst;
        }
    }
}
