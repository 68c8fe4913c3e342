// Stand-in for UniRx: MainThreadDispatcher (runs coroutines on a hidden DontDestroyOnLoad object).
using System.Collections;
using UnityEngine;

namespace UniRx
{
    public sealed class MainThreadDispatcher : MonoBehaviour
    {
        private static MainThreadDispatcher instance;

        public static void Initialize()
        {
            if (instance != null)
                return;
            var go = new GameObject("MainThreadDispatcher");
            instance = go.AddComponent<MainThreadDispatcher>();
            DontDestroyOnLoad(go);
        }

        new public static Coroutine StartCoroutine(IEnumerator routine)
        {
            Initialize();
            return ((MonoBehaviour)instance).StartCoroutine(routine);
        }
    }
}
