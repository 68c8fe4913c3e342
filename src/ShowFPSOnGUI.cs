using UnityEngine;

/// <summary>
/// Debug frame counter: counts the frames of each real-time second.
/// </summary>
public class ShowFPSOnGUI : MonoBehaviour
{
    private int frames;
    private float elapsed;
    private int fps;

    void Update()
    {
        frames++;
        elapsed += Time.unscaledDeltaTime;
        if (elapsed >= 1f)
        {
            fps = frames;
            frames = 0;
            elapsed -= 1f;
        }
    }
}
