using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : World
{
    [Fact]
    public void Smoke()
    {
        var errors = new List<string>();
        StartGame();
        Debug.Logged += (t, m) => { if (t != "Log") errors.Add(m); };
        foreach (var n in new[] { "ConfirmBox", "StoryUI", "SubmitUI", "PauseUI", "DebugUI" })
        {
            Singleton<UIManager>.Instance.LoadUI(n, "ui");
            Engine.RunFrames(2);
        }
        Assert.Equal("", string.Join("\n", errors));
    }
}
