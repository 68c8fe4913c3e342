/*
 * On player entry, opens the map-switch panel for the camp map.
 */
using UnityEngine;

/// <summary>
/// 章节结束到达切换阵营地图的传送门
/// </summary>
public class FinalDoor : BasicDoor {

	protected override void TriggerEvent ()
	{
		GameUtils.BattleUi.ShowSwitchMapPanel (GlobalConfig.CampMapID);
	}

}
