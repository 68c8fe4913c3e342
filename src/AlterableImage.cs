using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 可切换图片: shows one of its sprites, chosen by Index, in the Image on the same object (or in
/// its SpriteRenderer when it has no Image, as on the magic potion label's icon).
/// </summary>
public class AlterableImage : MonoBehaviour
{
    [SerializeField]
    private Sprite[] sprites = new Sprite[0];

    private int index;

    public int Index
    {
        get { return index; }
        set
        {
            index = value;
            Sprite sprite = value >= 0 && value < sprites.Length ? sprites[value] : null;
            Image image = GetComponent<Image>();
            if (image != null)
                image.sprite = sprite;
            else
                GetComponent<SpriteRenderer>().sprite = sprite;
        }
    }
}
