// Stand-in for the UFPS event system (vp_GlobalEvent, vp_TargetEvent): the callback tables behind both.
using System;
using System.Collections.Generic;
using UnityEngine;

// Callbacks by event name; a top-level table empties on Engine.Reset.
internal sealed class vp_NamedTable<TDelegate> where TDelegate : Delegate
{
    private readonly Dictionary<string, List<TDelegate>> table = new Dictionary<string, List<TDelegate>>();

    public vp_NamedTable(bool clearOnReset)
    {
        if (clearOnReset)
            Engine.OnReset += () => table.Clear();
    }

    public void Register(string name, TDelegate callback)
    {
        if (name == null || callback == null)
            return;
        List<TDelegate> list;
        if (!table.TryGetValue(name, out list))
            table[name] = list = new List<TDelegate>();
        list.Add(callback);
    }

    public void Unregister(string name, TDelegate callback)
    {
        List<TDelegate> list;
        if (name == null || !table.TryGetValue(name, out list))
            return;
        list.Remove(callback);
        if (list.Count == 0)
            table.Remove(name);
    }

    // A copy, so callbacks may unregister while the event is being sent.
    public TDelegate[] Get(string name)
    {
        List<TDelegate> list;
        if (name == null || !table.TryGetValue(name, out list) || list.Count == 0)
            return null;
        return list.ToArray();
    }
}

// Callbacks by target object (by reference) and event name; each table empties on Engine.Reset.
internal sealed class vp_TargetTable<TDelegate> where TDelegate : Delegate
{
    private readonly Dictionary<object, vp_NamedTable<TDelegate>> table = new Dictionary<object, vp_NamedTable<TDelegate>>(ReferenceEqualityComparer.Instance);

    public vp_TargetTable()
    {
        Engine.OnReset += () => table.Clear();
    }

    public void Register(object target, string name, TDelegate callback)
    {
        if (target == null)
            return;
        vp_NamedTable<TDelegate> names;
        if (!table.TryGetValue(target, out names))
            table[target] = names = new vp_NamedTable<TDelegate>(false);
        names.Register(name, callback);
    }

    public void Unregister(object target, string name, TDelegate callback)
    {
        vp_NamedTable<TDelegate> names;
        if (target != null && table.TryGetValue(target, out names))
            names.Unregister(name, callback);
    }

    // The callbacks that may receive now: none for a destroyed target (its entry is dropped), and
    // none for an inactive object or disabled behaviour unless IncludeInactive is set.
    // With no receiver, an error is logged unless DontRequireReceiver is set.
    public TDelegate[] Receivers(object target, string name, vp_TargetEventOptions options)
    {
        TDelegate[] found = null;
        vp_NamedTable<TDelegate> names;
        if (target != null && table.TryGetValue(target, out names))
        {
            if (target is UnityEngine.Object && (UnityEngine.Object)target == null)
                table.Remove(target);
            else if ((options & vp_TargetEventOptions.IncludeInactive) != 0 || IsActive(target))
                found = names.Get(name);
        }
        if (found == null && (options & vp_TargetEventOptions.DontRequireReceiver) == 0)
            Debug.LogError("vp_TargetEvent: '" + name + "' has no receiver on " + (target == null ? "null" : target.ToString()) + ".");
        return found;
    }

    private static bool IsActive(object target)
    {
        var go = target as GameObject;
        if (go != null)
            return go.activeInHierarchy;
        var behaviour = target as Behaviour;
        if (behaviour != null)
            return behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        var component = target as Component;
        if (component != null)
            return component.gameObject.activeInHierarchy;
        return true;
    }
}
