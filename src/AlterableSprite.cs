using UnityEngine;

/// <summary>
/// 可切换精灵: shows one of its sprites in the SpriteRenderer on the same object.
/// </summary>
public class AlterableSprite : MonoBehaviour
{
    [SerializeField]
    private Sprite[] sprites = new Sprite[0];

    /// <summary>
    /// Shows a random one of the sprites; nothing when there are none.
    /// </summary>
    public void RandomIndex()
    {
        if (sprites.Length == 0)
            return;
        GetComponent<SpriteRenderer>().sprite = sprites[Random.Range(0, sprites.Length)];
    }
}
