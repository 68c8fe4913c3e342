// Stand-in for the UFPS event system: vp_TargetEvent, events by name sent to one target object.
using System;

/// <summary>
/// Unlike UFPS, this non-generic form has no Register or Unregister, so its Send never finds a
/// receiver.
/// </summary>
public static class vp_TargetEvent
{
    private static readonly vp_TargetTable<Action> table = new vp_TargetTable<Action>();

    public static void Send(object target, string eventName, vp_TargetEventOptions options = vp_TargetEventOptions.DontRequireReceiver)
    {
        var callbacks = table.Receivers(target, eventName, options);
        if (callbacks != null)
            foreach (var c in callbacks)
                c();
    }
}

public static class vp_TargetEvent<T>
{
    private static readonly vp_TargetTable<Action<T>> table = new vp_TargetTable<Action<T>>();

    public static void Register(object target, string eventName, Action<T> callback)
    {
        table.Register(target, eventName, callback);
    }

    public static void Unregister(object target, string eventName, Action<T> callback)
    {
        table.Unregister(target, eventName, callback);
    }

    public static void Send(object target, string eventName, T arg, vp_TargetEventOptions options = vp_TargetEventOptions.DontRequireReceiver)
    {
        var callbacks = table.Receivers(target, eventName, options);
        if (callbacks != null)
            foreach (var c in callbacks)
                c(arg);
    }
}

public static class vp_TargetEvent<T, U>
{
    private static readonly vp_TargetTable<Action<T, U>> table = new vp_TargetTable<Action<T, U>>();

    public static void Register(object target, string eventName, Action<T, U> callback)
    {
        table.Register(target, eventName, callback);
    }

    public static void Unregister(object target, string eventName, Action<T, U> callback)
    {
        table.Unregister(target, eventName, callback);
    }

    public static void Send(object target, string eventName, T arg1, U arg2, vp_TargetEventOptions options = vp_TargetEventOptions.DontRequireReceiver)
    {
        var callbacks = table.Receivers(target, eventName, options);
        if (callbacks != null)
            foreach (var c in callbacks)
                c(arg1, arg2);
    }
}

public static class vp_TargetEvent<T, U, V>
{
    private static readonly vp_TargetTable<Action<T, U, V>> table = new vp_TargetTable<Action<T, U, V>>();

    public static void Register(object target, string eventName, Action<T, U, V> callback)
    {
        table.Register(target, eventName, callback);
    }

    public static void Unregister(object target, string eventName, Action<T, U, V> callback)
    {
        table.Unregister(target, eventName, callback);
    }

    public static void Send(object target, string eventName, T arg1, U arg2, V arg3, vp_TargetEventOptions options = vp_TargetEventOptions.DontRequireReceiver)
    {
        var callbacks = table.Receivers(target, eventName, options);
        if (callbacks != null)
            foreach (var c in callbacks)
                c(arg1, arg2, arg3);
    }
}
