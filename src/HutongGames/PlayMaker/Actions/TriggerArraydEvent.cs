/*
 * Turns 2D trigger contacts on the target object into hits sent to other FSMs. OnEnter subscribes
 * to one trigger kind through UniRx, and OnExit disposes that subscription, so contacts are
 * handled for as long as the state is active. Each contact that passes the tag and layer filters
 * looks up a parent FSM by name and records it, so that FSM is handled at most once per state
 * entry. It then checks depth, computes damage, writes the hit data into the target FSM's
 * variables and sends it an event. On exit, every recorded FSM receives ExitEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Scripting;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;

[assembly:Preserve]
namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// 触发后发送事件给目标
	/// </summary>
	[ActionCategory("MyAction")]
	public class TriggerArraydEvent : FsmStateAction
	{
		[CheckForComponent(typeof(Collider2D))]
		[RequiredField]
		public FsmOwnerDefault gameObject;

		public Trigger2DType trigger;

		[UIHint(UIHint.Tag)]
		public FsmString[] collideTags;

		[UIHint(UIHint.Layer)]
		public FsmInt[] collideLayers;
		/// <summary>
		/// 需要判断的方向
		/// </summary>
		[ObjectType(typeof(FaceDirection))]
		public FsmEnum faceDirection;

		/// <summary>
		/// 需要碰到的Fsm的Name
		/// </summary>
		public FsmString findFsmName;
		/// <summary>
		/// 目标事件
		/// </summary>
		[Tooltip("目标事件")]
		public FsmString SendEvent = "beaten";

		/// <summary>
		/// 额外参数
		/// </summary>
		public FsmOwnerDefault extrarParameter;

		IDisposable disposable;
		private GameObject go;
		List<PlayMakerFSM> playMakerFsms;
		/// <summary>
		/// 碰到目标后自身事件
		/// </summary>
		[Tooltip("碰到目标后自身事件")]
		public FsmEvent finishEvent;
		/// <summary>
		/// 中断事件
		/// </summary>
		[Tooltip("中断事件")]
		public FsmString ExitEvent;
		/// <summary>
		/// 技能数据
		/// </summary>
		[Tooltip("技能数据")]
		[RequiredField]
		public AttackSkill skill;
		public int skillIndex;


		public override void OnEnter()
		{
			base.OnEnter();
			go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go == null) { Finish(); return; }
			if (go != null)
			{
				var collider2DTrigger = go.GetOrAddComponent<ObservableTrigger2DTrigger>();
				if (trigger == Trigger2DType.OnTriggerEnter2D)
				{
					// Only the Trigger2DType picked here is subscribed; for any other value,
					// disposable stays null and no hits are produced.
					disposable = collider2DTrigger.OnTriggerEnter2DAsObservable().Subscribe(TryDoAttack);
				}
				else if (trigger == Trigger2DType.OnTriggerStay2D)
				{
					disposable = collider2DTrigger.OnTriggerStay2DAsObservable().Subscribe(TryDoAttack);
				}
				else if (trigger == Trigger2DType.OnTriggerExit2D)
				{
					disposable = collider2DTrigger.OnTriggerExit2DAsObservable().Subscribe(TryDoAttack);
				}
			}
			playMakerFsms = new List<PlayMakerFSM>();
		}

		private void TryDoAttack(UnityEngine.Collider2D collider2D)
		{
			if (!GameUtils.IsTag(collideTags, collider2D.tag) || !GameUtils.IsLayer(collideLayers, collider2D.gameObject.layer))
			{
				return;
			}
			// Searches the collider's object and its parents for the first FSM whose FsmName
			// equals findFsmName; the result is null when none matches.
			var mainFsm = Array.Find(collider2D.gameObject.GetComponentsInParent<PlayMakerFSM>(), makerFsm => makerFsm.FsmName == findFsmName.Value);
			if (mainFsm != null)
			{
				int c = playMakerFsms.FindIndex(makerFsm => makerFsm == mainFsm);
				if (c != -1)
				{
					return;
				}
				// The FSM is recorded before the depth check, so one that fails it is not retried
				// during this state but still gets ExitEvent on exit.
				playMakerFsms.Add(mainFsm);
				var attack = skill.attacks[skillIndex];//获取技能数据
				var role = mainFsm.GetComponent<Role>();
				if (Owner.transform.CheckDepth(mainFsm.transform, attack.depthUp, attack.depthDown, role == null ? Vector2.zero : role.hitDepth))
				{
					mainFsm.Fsm.GetFsmGameObject("extrarParameter").Value = Fsm.GetOwnerDefaultTarget(extrarParameter);
					// The hit point is the point on the struck collider's bounds closest to this
					// object, lifted to the bounds' top; for example, bounds spanning y 0 to 2
					// give y = 2.
					Func<Bounds, GameObject, Vector3> func = (bounds, go) => {
						Vector3 hitPosition = bounds.ClosestPoint(go.transform.position);
						hitPosition.y = Mathf.Max(bounds.min.y, bounds.max.y);
						return hitPosition;
					};
					var targetObj = mainFsm.GetComponentInParent<BattleObject>();
					var attackObj = this.go.GetComponentInParent<BattleObject>();
					int value = attack.damage;
					bool isCritic = false;
					bool isBlock = false;
					// Without a BattleObject on the target, the raw attack.damage is used, with no
					// critical and no block.
					if (targetObj != null)
					{
						BattleObject.GetDamages(ref value, ref isCritic, targetObj, attackObj, attackObj, skill, attack, ref isBlock, this.go.GetComponent<Collider2D>().bounds.center.x);
					}
					DamageArgs damageArgs = new DamageArgs(value, attack.force, mainFsm.transform.position, func(collider2D.bounds, this.go),
						(FaceDirection)faceDirection.Value, BeatenAnimation.Ordinary, BeatenType.Skill, skill.hitEffect,
						isCritic, isBlock);
					// These variables are written before SendEvent so that the target FSM's
					// handler for that event can read them.
					mainFsm.Fsm.GetFsmObject("damageArgs").Value = damageArgs;
					mainFsm.Fsm.GetFsmObject("attackObject").Value = attackObj;
					
					mainFsm.SendEvent(SendEvent.Value);
				}
			}
			// Reached for every contact that passes the filters, even when no named FSM was found,
			// but not for an FSM that was already hit.
			if (finishEvent != null)
				Fsm.Event(finishEvent);
		}
		public override void OnExit()
		{
			base.OnExit();
			if (disposable != null) { disposable.Dispose(); disposable = null; }
			if (playMakerFsms == null) return;
			for (int i = 0; i < playMakerFsms.Count; i++)
			{
				playMakerFsms[i].Fsm.Event(ExitEvent.Value);
			}
			playMakerFsms = null;
		}
	}
}
