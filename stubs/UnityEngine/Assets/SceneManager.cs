// Stand-in for the Unity engine (UnityEngine.SceneManagement): SceneManager, Scene.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    // Engine scenes are not written: loading a scene unloads every object that is not DontDestroyOnLoad
    // (at the end of the frame the load is activated in) and leaves the new scene empty.
    public static class SceneManager
    {
        class SceneLoad : AsyncOperation
        {
            public string sceneName;
            public bool activated;
        }

        static readonly List<SceneLoad> loads = new List<SceneLoad>();
        static string activeName = "";
        static bool hooked;

        public static Scene GetActiveScene()
        {
            return new Scene { name = activeName };
        }

        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.OnEndOfFrame += Activate;
                Engine.OnReset += () =>
                {
                    loads.Clear();
                    activeName = "";
                };
            }
            var op = new SceneLoad { sceneName = sceneName, progress = 0.9f };
            loads.Add(op);
            return op;
        }

        static void Activate()
        {
            for (int i = 0; i < loads.Count; i++)
            {
                var op = loads[i];
                if (!op.allowSceneActivation)
                    continue;
                loads.RemoveAt(i--);
                foreach (var go in new List<GameObject>(Engine.AllGameObjects))
                {
                    if (go != null && go.transform.parent == null && !go.isDontDestroyOnLoad && !go.isPrefabTemplate)
                        Object.Destroy(go);
                }
                activeName = op.sceneName;
                op.FinishNextFrame();
            }
        }
    }
}
