/*
 * On start, initializes every Monster found in the scene with the ID from its own PrefabConfig.
 */
using UnityEngine;

public class SceneTestRunner : MonoBehaviour
{
    public Vector2 playerPos;

    void Start()
    {
        Monster[] monsters = FindObjectsOfType<Monster>();

        if (monsters.Length > 0)
        {
            for (int i = 0; i < monsters.Length; i++)
            {
                // An exception from one monster is swallowed and the loop moves on to the next.
                try
                {
                    monsters[i].SelfInit(monsters[i].GetComponent<PrefabConfig>().ID);
                }
                catch (System.Exception)
                {
                    continue;
                }
            }
        }
    }
}
