/*
 * Trigger component exposing an inspector-set position named refeshPos.
 */
using UnityEngine;

public class SceneAbyss :MonoBehaviour {

    public Vector3 refeshPos;

    private void OnTriggerEnter2D(Collider2D other)
    {
    }
}
