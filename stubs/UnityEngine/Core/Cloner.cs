// Stand-in for the Unity engine (UnityEngine): Instantiate's copying of objects by Unity's serialisation rules (engine internals).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object CloneAt(Object original, Transform parent, Vector3 position, Quaternion rotation)
        {
            return Clone(original, parent, true, false, position, rotation, true);
        }

        internal static Object Clone(Object original, Transform parent, bool setParent, bool worldSpace, Vector3 position, Quaternion rotation)
        {
            return Clone(original, parent, setParent, worldSpace, position, rotation, false);
        }

        static Object Clone(Object original, Transform parent, bool setParent, bool worldSpace, Vector3 position, Quaternion rotation, bool placeAt)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            if (srcGo == null && original is Component) srcGo = ((Component)original).gameObject;
            if (srcGo == null) return CloneAsset(original);

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<GameObject> created = new List<GameObject>();
            GameObject copy = CopyTree(srcGo, map, created);
            copy.name = srcGo.name + "(Clone)";
            copy.m_PrefabTemplate = true; // held out of the scene until placed
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);

            Transform t = copy.transform;
            Transform src = srcGo.transform;
            if (placeAt)
            {
                if (parent != null) t.SetParent(parent, false);
                t.position = position;
                t.rotation = rotation;
            }
            else if (setParent && parent != null)
            {
                t.SetParent(parent, false);
                if (worldSpace)
                {
                    t.position = src.position;
                    t.rotation = src.rotation;
                }
            }
            else
            {
                t.position = src.position;
                t.rotation = src.rotation;
            }

            foreach (GameObject go in created) World.Add(go);
            copy.m_PrefabTemplate = false;
            World.RefreshLive(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> created)
        {
            GameObject go = new GameObject(src.name, false);
            created.Add(go);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            if (src.transform is RectTransform) go.transform.ReplaceWith(new RectTransform());
            go.transform.CopyFrom(src.transform);
            map[src.transform] = go.transform;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = go;
                go.m_Components.Add(nc);
                map[c] = nc;
                Behaviour b = c as Behaviour;
                if (b != null) ((Behaviour)nc).m_Enabled = b.m_Enabled;
            }
            foreach (Transform child in src.transform.m_Children)
            {
                GameObject cc = CopyTree(child.m_GameObject, map, created);
                cc.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cc.transform);
            }
            return go;
        }

        static Object CloneAsset(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, original.GetType(), null);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        // Engine types keep their whole state; game types only what Unity serialises.
        static bool IsEngineType(Type t)
        {
            string ns = t.Namespace ?? "";
            return ns == "UnityEngine" || ns.StartsWith("UnityEngine.") || ns == "TMPro";
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    if (!engine && !Serialized(f)) continue;
                    object value;
                    if (TryCopyValue(f.GetValue(src), f.FieldType, map, engine, 0, out value)) f.SetValue(dst, value);
                }
            }
        }

        internal static bool Serialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && !typeof(IDictionary).IsAssignableFrom(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        static Type ListElement(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        // Copies a value the way Unity's serialiser would; false when the type is not serialised.
        static bool TryCopyValue(object value, Type type, Dictionary<Object, Object> map, bool engine, int depth, out object result)
        {
            result = value;
            if (typeof(Delegate).IsAssignableFrom(type)) return false;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object o = value as Object;
                Object mapped;
                if (o != null && map != null && map.TryGetValue(o, out mapped)) result = mapped;
                return true;
            }
            // Any struct, including a game struct without [Serializable], is kept whole with its
            // private fields. Unity's serializer copies only the serialized fields of a
            // [Serializable] struct and does not keep a struct type it cannot serialize.
            if (type.IsValueType) return true;
            if (depth > 7) return false;
            // An array or list whose element type is itself an array or list is copied element by
            // element here. Unity's serializer does not serialize such nested collections, so on a
            // Unity instance they would come out empty rather than copied.
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                Type et = type.GetElementType();
                Array a = value as Array;
                int n = a == null ? 0 : a.Length;
                Array copy = Array.CreateInstance(et, n);
                for (int i = 0; i < n; i++)
                {
                    object item;
                    if (!TryCopyValue(a.GetValue(i), et, map, engine, depth + 1, out item)) return false;
                    copy.SetValue(item, i);
                }
                result = copy;
                return true;
            }
            Type le = ListElement(type);
            if (le != null)
            {
                if (typeof(Delegate).IsAssignableFrom(le)) return false;
                IList list = (IList)Activator.CreateInstance(type);
                IList src = value as IList;
                if (src != null)
                    foreach (object v in src)
                    {
                        object item;
                        if (!TryCopyValue(v, le, map, engine, depth + 1, out item)) return false;
                        list.Add(item);
                    }
                result = list;
                return true;
            }
            if (IsSerializableClass(type))
            {
                Type actual = value == null ? type : value.GetType();
                object copy = Activator.CreateInstance(actual, true);
                if (value != null) CopySerializable(value, copy, actual, map, depth + 1);
                result = copy;
                return true;
            }
            return false;
        }

        static void CopySerializable(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    if (!engine && !Serialized(f)) continue;
                    object value;
                    if (TryCopyValue(f.GetValue(src), f.FieldType, map, engine, depth, out value)) f.SetValue(dst, value);
                }
            }
        }
    }
}
