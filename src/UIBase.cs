using UnityEngine;

/// <summary>
/// Base of the screens that UIManager opens by name. OnGetComp runs once when the view is first
/// loaded, Init on every open and Uninit on every close.
/// </summary>
public class UIBase : MonoBehaviour
{
    public virtual void OnGetComp()
    {
    }

    public virtual void Init()
    {
    }

    public virtual void Uninit()
    {
    }

    /// <summary>
    /// Hides the screen. With a release delay, its view is destroyed that many seconds later
    /// unless it has been opened again.
    /// </summary>
    public void Close(float releaseDelay = -1f)
    {
        Singleton<UIManager>.Instance.CloseUI(name, releaseDelay);
    }
}
