/*
 * Chapter portal that saves the chosen chapter and moves the player into its map; its collider is
 * switched by unlock state.
 */
using UnityEngine;

/// <summary>
/// 切换章节的传送门
/// </summary>
public class ChapterDoor : BasicDoor {

    public int chapter;
    protected override void TriggerEvent()
    {
		// chapter counts from 1 while chapter data keys start at 0, so chapter 3 looks up and
		// saves key 2; the error message shows the 1-based number.
		if (GameUtils.GetModule<LevelManager>().GetAllChapterData().ContainsKey(chapter - 1))
		{
			Singleton<SaveManager>.Instance.SaveCurChapter(chapter - 1);
			GameUtils.GetModule<LevelManager>().PlayerSwitchMap ();
			GameUtils.GetModule<LevelManager>().EnterRoom();
		}
		else
			Debug.LogError(string.Format("关卡配置表中无第{0}章信息！", chapter));
    }

    public void SetUnlockStatus(bool unlock)
    {
        if (unlock)
            transform.GetComponent<BoxCollider2D>().enabled = true;
        else
            transform.GetComponent<BoxCollider2D>().enabled = false;
    }
}
