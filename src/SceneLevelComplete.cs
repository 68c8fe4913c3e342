/*
 * Reports the current level to the platform gateway with the room id, the room index and the bonus
 * description, and handles the item temp list. After 1.5 seconds it shows the revive panel and
 * finishes.
 */
using UnityEngine;
using System;
using UniRx;
using HutongGames.PlayMaker;

public class SceneLevelComplete : FsmStateAction
{
    private CompositeDisposable disposable;

    public FsmBool isComplete = true;
    public GameEventType GameEvent = GameEventType.LevelComplete;
    public override void OnEnter()
    {
        base.OnEnter();
		disposable = new CompositeDisposable ();
        
        GameManager.Instance.platformGateway.SendEvent(GlobalConfig.leveluse, GlobalConfig.level_failed,
            GameUtils.GetModule<LevelManager>().GetCurRoomInfo().Id, GameUtils.GetModule<LevelManager>().GetCurRoomIndex(), GameUtils.GetModule<LevelManager>().InBonusDesc());
            GameUtils.GetModule<ItemManager>().HandleTempList(true);


		Observable.Timer (TimeSpan.FromSeconds (1.5f)).Subscribe (_ => {
			
			GameUtils.BattleUi.ShowRevivePanel();
			// Disposing inside the callback tears down the timer subscription before Finish runs.
			disposable.Dispose ();
			Finish ();
		}).AddTo (disposable);
    }
	
}
