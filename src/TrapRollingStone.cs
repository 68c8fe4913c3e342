/*
 * Rolling stone trap. Start arms a trigger that hurts each targeted role it touches within depth
 * range, then calls Trigger to roll. Trigger waits delay seconds, then tweens the stone along one
 * axis while spinning its SpriteRenderer child every frame. Loop stones repeat forever, and others
 * are destroyed at the end. Destroy requests during a roll are deferred through isDelayDestroy.
 */
using DG.Tweening;
using UnityEngine;
using PolyNav;
using UniRx;
using UniRx.Triggers;
using System;
using Spine;
using Spine.Unity;

/// <summary>
/// 滚石
/// </summary>
public class TrapRollingStone : TrapBase
{
	//移动方向
	public FaceDirection faceDirection = 0;
	//移动类型
	public StoneMoveType MoveType = StoneMoveType.Horizontal;
	//移动速度
	public float moveSpeed = 3;
	//维持时间
	public float holdTime = 5;
	//延迟
	[Tooltip("延迟")]
	public float delay = 0;
	//伤害
	public int damage = 10;
	//旋转速度
	[Tooltip("旋转速度")]
	public float rotateSpeed = 1f;
	[SerializeField]
	public TrapType TrapType;

	private static readonly Vector3 effectLeftPos = new Vector3(1.21f, 0.172f, 0f);
	private static readonly Vector3 effectRightPos = new Vector3(-0.997f, 0.172f, 0f);
	
	private bool isDelayDestroy;

	private void Start()
	{
		var _observableTrigger2DTrigger = gameObject.AddComponent<ObservableTrigger2DTrigger>();
		_observableTrigger2DTrigger.OnTriggerEnter2DAsObservable().
			Subscribe(collision =>
			{
				if (!CheckJumpLayer(collision.gameObject))
				{
					return;
				}
				var role = collision.GetComponentInParent<Role>();
				if (!IsRoleTarget(role) || !CheckDepth(role.transform)) return;
				Hurt(role, damage);
			}).AddTo(gameObject);
		Trigger();
	}

	private void OnDestroy()
    {
        transform.DOKill();
	}

	public override void Destroy()
    {
        if(!isRun)
			base.Destroy();
		else//滚动时销毁会出现问题，需延迟销毁
			isDelayDestroy = true;
    }

	public override void Trigger()
	{
		// A deferred destroy is carried out the next time Trigger is called, for example by a
		// group trigger.
		if (isDelayDestroy)
		{
			base.Destroy();
		}
		else
		{
            // isRun makes a stone start rolling only once.
            if (isRun)
				return;
			isRun = true;
			Transform rotateTarget = transform.Find("SpriteRenderer");
            Transform effect = transform.Find("effect");
			Observable.Timer(TimeSpan.FromSeconds(delay)).Subscribe(time =>
			{
				if (!gameObject.activeSelf)
				{
					gameObject.SetActive(true);
				}
				// The distance covered is moveSpeed * holdTime: speed 3 and hold 5 facing LEFT
				// move it 15 units left over 5 seconds.
				float targetDistance = moveSpeed * holdTime;
				float calculationAxis = faceDirection == FaceDirection.LEFT ? -targetDistance : targetDistance;
				Tweener tween = null;
				if (MoveType == StoneMoveType.Horizontal)
				{
					calculationAxis = calculationAxis + transform.position.x;
					tween = transform.DOMoveX(calculationAxis, holdTime).SetEase(Ease.Linear);
				}
				else
				{
					calculationAxis = calculationAxis + transform.position.y;
					tween = transform.DOMoveY(calculationAxis, holdTime).SetEase(Ease.Linear);
				}
				if (TrapType == TrapType.Loop)
				{
					// Restart snaps the stone back to its start each cycle, and a pending destroy
					// is honoured at the end of a cycle.
					tween.SetLoops(-1, LoopType.Restart).OnStepComplete(() =>
					{
						rotateTarget.DOPunchPosition(new Vector3(0.04f, 0.04f), holdTime + 2, 1000, 1f);

						if (isDelayDestroy)
						{
							base.Destroy();
						}
					});
				}
				else
				{
					tween.OnComplete(() =>
					{
						// This is Unity's Object.Destroy, not the deferring override.
						Destroy(gameObject);
					});
				}

				float curRotateSpeed = faceDirection == FaceDirection.LEFT ? rotateSpeed : -rotateSpeed;
				rotateTarget.DOPunchPosition(new Vector3(0.04f, 0.04f), holdTime + 2, 1000, 1f);
				Observable.EveryUpdate().Subscribe(l =>
				{
					if (rotateTarget != null)
					{
						rotateTarget.Rotate(new Vector3(0,0,curRotateSpeed));
					}

					// z is kept equal to y each frame.
					transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.y);
				}).AddTo(gameObject);

				if (effect != null)
				{
					// The effect child is moved to the offset that matches the roll direction.
					if (faceDirection == FaceDirection.LEFT) {
						effect.transform.localPosition = effectLeftPos;
					} else {
						effect.transform.localPosition = effectRightPos;
					}
				}
			}).AddTo(gameObject);
		}
	}
}
