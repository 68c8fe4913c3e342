using UnityEngine;

/// <summary>
/// 引导手指: the guide's pointer hint, placed under the UI object it points at by GuideManager.
/// </summary>
public class FingerUI : MonoBehaviour
{
    /// <summary>
    /// Shown for type 1 (FingerUIAction.FingerType.Finger).
    /// </summary>
    [SerializeField]
    private GameObject finger;
    /// <summary>
    /// Shown for type 2 (FingerUIAction.FingerType.Loops).
    /// </summary>
    [SerializeField]
    private GameObject loops;
    [SerializeField]
    private Animation anim;
    /// <summary>
    /// The clips setAnimator picks from by index.
    /// </summary>
    [SerializeField]
    private string[] clipNames = new string[0];

    public void SetScale(float scale)
    {
        transform.localScale = Vector3.one * scale;
    }

    public void SetType(int type)
    {
        if (finger != null)
            finger.SetActive(type == 1);
        if (loops != null)
            loops.SetActive(type == 2);
    }

    /// <summary>
    /// Offsets the hint in x and y from the object it points at; z stays 0.
    /// </summary>
    public void SetInfo(Vector3 offset)
    {
        transform.localPosition = new Vector3(offset.x, offset.y, 0f);
    }

    public void setAnimator(int index)
    {
        if (anim != null && index >= 0 && index < clipNames.Length)
            anim.Play(clipNames[index]);
    }
}
