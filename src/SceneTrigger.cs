/*
 * Runs every configured action on its target when a collider tagged as the player enters. An unset
 * target means this GameObject; targets that are not GameObjects are skipped, and Create does
 * nothing. After one activation the trigger destroys its own Collider2D, so it fires only once.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;


[AddComponentMenu("Scene/SceneTrigger")]
public class SceneTrigger : MonoBehaviour
{
	//支持多个功能
	[Serializable]
	public struct TriggerInfo
	{
		public Mode action;
		public Object target;
	}
	/// <summary>
	/// 对Target要进行的操作
	/// </summary>
	public TriggerInfo[] triggers;

	/// <summary>
	/// 对目标的操作
	/// </summary>
	public enum Mode
    {
        Activate,
        Animate,
        Deactivate,
        Destroy,
        Create
    }

    #region 方法
    /// <summary>
    /// 激活Trigger
    /// </summary>
    public void DoActivateTrigger()
    {
		for (int i = 0; i < triggers.Length; i++)
		{
			TriggerInfo trig = triggers[i];
			Object target = trig.target ?? gameObject;
			GameObject go = target as GameObject;
			switch (trig.action)
			{
				case Mode.Activate:
					if (go != null)
						go.SetActive(true);
					break;
				case Mode.Animate:
					if (go != null)
						go.GetComponent<Animation>().Play();
					break;
				case Mode.Deactivate:
					if (go != null)
						go.SetActive(false);
					break;
				case Mode.Destroy:
					if (go != null)
						Destroy(go);
					break;
				case Mode.Create:
					break;
			}
		}

		Destroy(GetComponent<Collider2D>());
	}
    #endregion
    public void OnTriggerEnter2D(Collider2D other)
    {
	    if (other.tag == TagMgr.Player)
	    {
		    DoActivateTrigger();
	    }
    }
}
