/*
 * Before the first scene loads, keeps the screen awake, starts UniRx's dispatcher and loads
 * CustomVars from Resources.
 */
using UnityEngine;
using UniRx;

public class Launcher : MonoBehaviour
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Initialize()
    {
        Screen.sleepTimeout = -1;
        MainThreadDispatcher.Initialize();
        CustomVars.Instance = Resources.Load<CustomVars>("CustomVars");
    }
}
