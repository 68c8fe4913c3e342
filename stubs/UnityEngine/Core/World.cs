// Stand-in for the Unity engine (UnityEngine): the object registry, life cycle and messages (engine internals).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static int nextOrder;

        class PendingDestroy
        {
            public Object obj;
            public float due;
        }

        static readonly List<PendingDestroy> pending = new List<PendingDestroy>();

        internal static void Register(GameObject go)
        {
            Add(go);
            RefreshLive(go);
        }

        internal static void Add(GameObject go)
        {
            objects.Add(go);
            foreach (Component c in go.m_Components) RegisterComponent(c);
        }

        internal static void RegisterComponent(Component c)
        {
            c.m_Order = ++nextOrder;
            components.Add(c);
        }

        internal static void ReplaceComponent(Component old, Component now)
        {
            int i = components.IndexOf(old);
            if (i >= 0) components[i] = now; else components.Add(now);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.m_Destroyed && !go.isPrefabTemplate) yield return go;
        }

        internal static int RootIndex(Transform t)
        {
            // Counts root objects in the order they were registered, skipping destroyed and
            // parented ones, and gives 0 for a transform it doesn't find. Unity uses the scene's
            // hierarchy order instead, which SetSiblingIndex can change.
            int i = 0;
            foreach (GameObject go in objects)
            {
                if (go.m_Destroyed || go.transform.m_Parent != null) continue;
                if (go.transform == t) return i;
                i++;
            }
            return 0;
        }

        // ---- life cycle ----

        // Brings the object and its children in line with activeInHierarchy: Awake/OnEnable or OnDisable.
        internal static void RefreshLive(GameObject go)
        {
            if (go.m_Destroyed) return;
            bool live = go.activeInHierarchy;
            if (live == go.m_Live) return;
            go.m_Live = live;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || c.m_GameObject != go || go.m_Live != live) continue;
                if (live) Activate(c); else Deactivate(c);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                RefreshLive(child.m_GameObject);
        }

        internal static void Activate(Component c)
        {
            if (c is Transform) return;
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                Messages.LifeCycle(c, "Awake");
            }
            if (!c.m_Destroyed && c.m_GameObject.m_Live && c.IsEnabledForLifeCycle && !c.m_EnableCalled)
            {
                c.m_EnableCalled = true;
                Messages.LifeCycle(c, "OnEnable");
            }
        }

        static void Deactivate(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) mb.StopAllCoroutines();
            if (c.m_EnableCalled)
            {
                c.m_EnableCalled = false;
                Messages.LifeCycle(c, "OnDisable");
            }
        }

        internal static void RefreshEnabled(Behaviour b)
        {
            if (b.m_GameObject == null || !b.m_GameObject.m_Live || !b.m_Awoken) return;
            if (b.m_Enabled && !b.m_EnableCalled)
            {
                b.m_EnableCalled = true;
                Messages.LifeCycle(b, "OnEnable");
            }
            else if (!b.m_Enabled && b.m_EnableCalled)
            {
                b.m_EnableCalled = false;
                Messages.LifeCycle(b, "OnDisable");
            }
        }

        static bool Runs(Component c)
        {
            return !c.m_Destroyed && c.m_GameObject.m_Live && c.m_EnableCalled && c.IsEnabledForLifeCycle;
        }

        internal static void StartPass()
        {
            foreach (Component c in components.ToArray())
            {
                if (c.m_Started || !c.m_Awoken || !Runs(c)) continue;
                c.m_Started = true;
                IEnumerator routine = Messages.LifeCycle(c, "Start") as IEnumerator;
                if (routine != null && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine(routine);
            }
        }

        internal static void UpdatePass(string message)
        {
            foreach (Component c in components.ToArray())
                if (c.m_Started && Runs(c)) Messages.LifeCycle(c, message);
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            foreach (PendingDestroy p in pending)
                if (ReferenceEquals(p.obj, obj)) { p.due = Math.Min(p.due, Time.time + t); return; }
            pending.Add(new PendingDestroy { obj = obj, due = t <= 0f ? float.NegativeInfinity : Time.time + t });
        }

        internal static void ProcessPendingDestroys()
        {
            foreach (PendingDestroy p in pending.ToArray())
            {
                if (p.due > Time.time) continue;
                pending.Remove(p);
                if (!p.obj.m_Destroyed) DestroyNow(p.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject) DestroyGameObject((GameObject)obj);
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            else if (obj is Component) DestroyComponent((Component)obj);
            else obj.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed) return;
            if (go.m_Live)
            {
                // Deactivate the whole hierarchy first (OnDisable), as Unity does.
                go.m_ActiveSelf = false;
                RefreshLive(go);
                go.m_ActiveSelf = true;
            }
            DestroyTree(go);
            Transform t = go.transform;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            t.m_Parent = null;
            objects.RemoveAll(o => o.m_Destroyed);
            components.RemoveAll(c => c.m_Destroyed);
        }

        static void DestroyTree(GameObject go)
        {
            if (go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed) continue;
                if (c is MonoBehaviour) { ((MonoBehaviour)c).StopAllCoroutines(); Invokes.Cancel((MonoBehaviour)c, null); }
                if (c.m_Awoken) Messages.LifeCycle(c, "OnDestroy");
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                DestroyTree(child.m_GameObject);
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            go.m_Destroyed = true;
            go.m_Live = false;
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) { mb.StopAllCoroutines(); Invokes.Cancel(mb, null); }
            if (c.m_EnableCalled)
            {
                c.m_EnableCalled = false;
                Messages.LifeCycle(c, "OnDisable");
            }
            if (c.m_Awoken) Messages.LifeCycle(c, "OnDestroy");
            c.m_Destroyed = true;
            if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
            components.Remove(c);
        }

        // Every object goes at once, prefab templates too (the stand-ins that cache them clear on Engine.OnReset).
        internal static void DestroyAll()
        {
            pending.Clear();
            foreach (GameObject go in objects.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null) DestroyGameObject(go);
            objects.RemoveAll(o => o.m_Destroyed);
            components.RemoveAll(c => c.m_Destroyed);
        }
    }

    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        // The most derived instance method of that name (any visibility) with 0 or 1 parameter.
        internal static MethodInfo Find(Type type, string name)
        {
            MethodInfo found;
            if (cache.TryGetValue((type, name), out found)) return found;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
                    if (found == null || m.GetParameters().Length == 0) found = m;
                }
                if (found != null) break;
            }
            cache[(type, name)] = found;
            return found;
        }

        internal static object LifeCycle(Component c, string name)
        {
            MethodInfo m = Find(c.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return null;
            return Invoke(m, c, null);
        }

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        // Calls the method by name with the value if it takes one; false when there is no such method.
        internal static bool TryCall(object target, string name, object value, out object result)
        {
            result = null;
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 0) result = Invoke(m, target, null);
            else if (value == null || ps[0].ParameterType.IsInstanceOfType(value)) result = Invoke(m, target, new object[] { value });
            else return false;
            return true;
        }

        internal static object Call(object target, string name, object value, bool logMissing)
        {
            object result;
            if (!TryCall(target, name, value, out result) && logMissing)
                Debug.LogError("Method '" + name + "' not found on " + target);
            return result;
        }

        internal static bool SendToObject(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || c is Transform) continue;
                object ignored;
                if (TryCall(c, name, value, out ignored)) received = true;
            }
            return received;
        }
    }
}
