/*
 * Tints the renderer to color while a Player-tagged collider is inside this trigger, and restores
 * the color captured in Awake when it leaves.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class SpriteChanger : MonoBehaviour
{
    [SerializeField]
    SpriteRenderer ren;
    [SerializeField]
    Color color;
    Color origin;

    private void Awake()
    {
        origin = ren.color;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == TagMgr.Player)
        {
            ren.color = color;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == TagMgr.Player)
        {
            ren.color = origin;
        }
    }
}
