/*
 * Divides initValue by a factor taken from one BattleObject property and stores the result in
 * saveValue once on entry.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.Scripting;

[ActionCategory("MyAction")] 
public class UpdatePropBattleObject : ComponentAction<BattleObject>
{
	[RequiredField]
	public FsmOwnerDefault gameObject;
	public FsmFloat initValue;

	public PropType propType;//改变的属性类型BattleObject上面的
	public PropType basicPropType;//作为参考的属性值BattleObject上面的
	public FsmFloat saveValue;

	public override void OnEnter()
	{
		var go = Fsm.GetOwnerDefaultTarget(gameObject);
		if(!UpdateCache(go))
		{
			Finish();
			Debug.LogError("UpdateBattleObject 参数错误");
			return;
		}
		float basic = battleObject.GetProp(basicPropType);
		// The factor is 1 + basic/1000; for example, initValue 100 with basic 250 gives 100 / 1.25
		// = 80.
		saveValue.Value = initValue.Value/(1+(basic*0.001f));
		
		Finish();
	}

	public override void OnExit()
	{
		base.OnExit();
	}

}
