// Stand-in for the iOS StoreKit billing plug-in: maps DllImport("__Internal") to libStoreKit.so next to the game assembly.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal static class StoreKitLoader
{
#pragma warning disable CA2255
    [ModuleInitializer]
    internal static void Register()
    {
        NativeLibrary.SetDllImportResolver(typeof(StoreKitLoader).Assembly, Resolve);
    }
#pragma warning restore CA2255

    private static IntPtr Resolve(string libraryName, Assembly assembly, DllImportSearchPath? searchPath)
    {
        // Returning zero for other library names lets the .NET runtime fall back to its default
        // search.
        if (libraryName != "__Internal")
            return IntPtr.Zero;
        string[] dirs = { Path.GetDirectoryName(assembly.Location), AppContext.BaseDirectory };
        foreach (string dir in dirs)
        {
            if (string.IsNullOrEmpty(dir))
                continue;
            string path = Path.Combine(dir, "libStoreKit.so");
            IntPtr handle;
            if (File.Exists(path) && NativeLibrary.TryLoad(path, out handle))
                return handle;
        }
        return IntPtr.Zero;
    }
}
