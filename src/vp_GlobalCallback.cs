/// <summary>
/// Delegate shapes for global callbacks with zero to three arguments; the Return variants put the
/// result type R last, after the argument types.
/// </summary>
public delegate void vp_GlobalCallback();

public delegate R vp_GlobalCallbackReturn<R>();

public delegate R vp_GlobalCallbackReturn<T, R>(T arg1);

public delegate R vp_GlobalCallbackReturn<T, U, R>(T arg1, U arg2);

public delegate R vp_GlobalCallbackReturn<T, U, V, R>(T arg1, U arg2, V arg3);

public delegate void vp_GlobalCallback<T>(T arg1);

public delegate void vp_GlobalCallback<T, U>(T arg1, U arg2);

public delegate void vp_GlobalCallback<T, U, V>(T arg1, U arg2, V arg3);
