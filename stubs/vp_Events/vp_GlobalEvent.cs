// Stand-in for the UFPS event system: vp_GlobalEvent, events by name for anyone registered.
using UnityEngine;

public static class vp_GlobalEvent
{
    private static readonly vp_NamedTable<vp_GlobalCallback> table = new vp_NamedTable<vp_GlobalCallback>(true);

    /// <summary>
    /// A null name or callback is silently ignored by the table here, where UFPS throws an
    /// ArgumentNullException.
    /// </summary>
    public static void Register(string name, vp_GlobalCallback callback)
    {
        table.Register(name, callback);
    }

    public static void Unregister(string name, vp_GlobalCallback callback)
    {
        table.Unregister(name, callback);
    }

    public static void Send(string name, vp_GlobalEventMode mode = vp_GlobalEventMode.DONT_REQUIRE_LISTENER)
    {
        var callbacks = table.Get(name);
        if (callbacks == null)
        {
            vp_GlobalEventCheck.NoListener(name, mode);
            return;
        }
        foreach (var c in callbacks)
            c();
    }
}

public static class vp_GlobalEvent<T>
{
    private static readonly vp_NamedTable<vp_GlobalCallback<T>> table = new vp_NamedTable<vp_GlobalCallback<T>>(true);

    public static void Register(string name, vp_GlobalCallback<T> callback)
    {
        table.Register(name, callback);
    }

    public static void Unregister(string name, vp_GlobalCallback<T> callback)
    {
        table.Unregister(name, callback);
    }

    public static void Send(string name, T arg1, vp_GlobalEventMode mode = vp_GlobalEventMode.DONT_REQUIRE_LISTENER)
    {
        var callbacks = table.Get(name);
        if (callbacks == null)
        {
            vp_GlobalEventCheck.NoListener(name, mode);
            return;
        }
        foreach (var c in callbacks)
            c(arg1);
    }
}

public static class vp_GlobalEvent<T, U>
{
    private static readonly vp_NamedTable<vp_GlobalCallback<T, U>> table = new vp_NamedTable<vp_GlobalCallback<T, U>>(true);

    public static void Register(string name, vp_GlobalCallback<T, U> callback)
    {
        table.Register(name, callback);
    }

    public static void Unregister(string name, vp_GlobalCallback<T, U> callback)
    {
        table.Unregister(name, callback);
    }

    public static void Send(string name, T arg1, U arg2, vp_GlobalEventMode mode = vp_GlobalEventMode.DONT_REQUIRE_LISTENER)
    {
        var callbacks = table.Get(name);
        if (callbacks == null)
        {
            vp_GlobalEventCheck.NoListener(name, mode);
            return;
        }
        foreach (var c in callbacks)
            c(arg1, arg2);
    }
}

internal static class vp_GlobalEventCheck
{
    public static void NoListener(string name, vp_GlobalEventMode mode)
    {
        // Only logs an error and returns; UFPS throws when an event sent with REQUIRE_LISTENER has
        // no listener.
        if (mode == vp_GlobalEventMode.REQUIRE_LISTENER)
            Debug.LogError("vp_GlobalEvent: '" + name + "' has no listener.");
    }
}
