/*
 * Gives a battle character its runtime behaviour and defines the event data it raises when taking
 * damage or regaining HP. Init must run first: it builds the foot shadow and bone attachments,
 * sets up the avatar, links the BattleObject and BattleBuff components, finds the three PlayMaker
 * FSMs by name and starts a per-frame subscription that drives jumping. A jump is simulated by
 * moving the Spine skeleton's local Y with a velocity and gravity held in JumpAttr. The
 * Stop/Continue methods come in pairs and share saved state: a frozen time scale, the paused main
 * FSM state name and a removed move speed. Talk shows a timed speech bubble.
 */
using System;
using DG.Tweening;
using HutongGames.PlayMaker;
using Spine;
using Spine.Unity;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 受伤事件
/// </summary>
public class RoleDamegeEventArgs : EventArgs
{
	public int damage;
	public Vector3 point;
	public float hpPercent;

	public RoleDamegeEventArgs(int damage, Vector3 point, float hpPercent)
	{
		this.damage = damage;
		this.point = point;
		this.hpPercent = hpPercent;
	}
}

/// <summary>
/// 回血事件
/// </summary>
public class RoleRestoreHpEventArgs : EventArgs
{
	public int restoreNum;
	public Vector3 point;
	public float hpPercent;

	public RoleRestoreHpEventArgs(int restoreNum, Vector3 point, float hpPercent)
	{
		this.restoreNum = restoreNum;
		this.point = point;
		this.hpPercent = hpPercent;
	}
}

public class Role : MonoBehaviour {
	public const float Scale = 0.001f;

	private float jumpHeight;
	/// <summary>
	/// Per-jump state shared by StartJump, Jumping and StartJumpAttack. initY is the skeleton's
	/// local Y at takeoff and also the floor it snaps back to. nextJump stays false until landing,
	/// which blocks a new jump.
	/// </summary>
	public class RoleJumpAttr
	{
		public float heightDelta; 
		public float initY;
		public float realY;
		public float velocity;
		public float gavityDelta;
		public bool isJumping;
		public bool nextJump;
		public bool enterUpState;
		public bool enterDownState;
		public float gavityDeltaBeforeAttack;

		public RoleJumpAttr()
		{
			nextJump = true;
			isJumping = false;
		}
	}
	
	/// <summary>
	/// Null until Init creates it, so the jump methods and OnTheGround's caller need Init to have
	/// run.
	/// </summary>
	public RoleJumpAttr JumpAttr;

	[Serializable]
	public struct BoneAttachment 
	{
		public string boneName;
		public GameObject attachment;
	}

	[Serializable]
	public struct GlowInfo
	{
		public AvatarGlow prefab;
		public Vector3 offset;
		public Vector3 size;
	}

	public CampType roleCamp = CampType.PLAYER;
	private CompositeDisposable m_jumpDisposable;
	public Vector2 hitDepth;

	public BoneAttachment[] boneAttachments;
	public Avatar avatar;
	public SpriteRenderer hpBar;

	//属性
	[NonSerialized]
    public BattleObject battleObj;
	[NonSerialized]
	public BattleBuff battleBuff;

	/// <summary>
	/// 角色脚下的阴影信息
	/// </summary>
	public GlowInfo glow;

	[HideInInspector]
	public AvatarGlow shadow;

	[SerializeField]
	private SpriteRenderer talkGo;

	public Transform suckPoint;
	
	/// <summary>
	/// Height of the skeleton above its takeoff Y. Jumping writes it every frame and clamps it to 0
	/// on landing; OnTheGround reads it.
	/// </summary>
	public float CurJumpHeight
	{
		get { return jumpHeight; }
		set { jumpHeight = value; }
	}

	public BuffControlType m_ControlState = 0;
	/// <summary>
	/// 角色里面动作名字，当冰冻时，掉此接口
	/// </summary>
	private string m_mainStartName;
	/// <summary>
	/// 角色受击名字，当冰冻时，掉此接口
	/// </summary>
	private string m_beatenStartName;
	/// <summary>
	/// 角色挨打名字，当冰冻时，掉此接口
	/// </summary>
	private string m_beatenActionStartName;
	/// <summary>
	/// 缩放值变化
	/// </summary>
	private float m_timeScale;
	/// <summary>
	/// 角色的移动速度,在对话的时候需要把速度设置为0
	/// </summary>
	private float m_TempMoveSpeed = 1f;
	/// <summary>
	/// 是否翻转
	/// </summary>
	private bool isTurn = true;
	/// <summary>
	/// 是否受攻击打断
	/// </summary>
	private bool isInjured = true;
	/// <summary>
	/// 是否能跳跃
	/// </summary>
	private bool isJump = true;
	/// <summary>
	/// 动画是否可以播放
	/// </summary>
	private bool isAnimation = true;

	private bool isDeath;
	public bool IsTurn
	{
		get { return isTurn; }
		set { isTurn = value; }
	}

	public bool IsInjured
	{
		get { return isInjured; }
		set { isInjured = value; }
	}

	public bool IsJump
	{
		get { return isJump; }
		set { isJump = value; }
	}

	public bool IsAnimation
	{
		get { return isAnimation; }
		set { isAnimation = value; }
	}

	public bool IsDeath
	{
		get { return isDeath; }
		set { isDeath = value; }
	}

	public PlayMakerFSM m_mainfsm;
	public PlayMakerFSM m_beatenfsm;
	public PlayMakerFSM m_beatenAcionfsm;

	/// <summary>
	/// Returns without showing anything and without calling cb when there is no bubble sprite.
	/// After duration seconds the bubble hides and cb runs. The timer is tied to this gameObject,
	/// so cb does not run if the object is destroyed first.
	/// </summary>
	public virtual void Talk(string content, float duration, Action cb)
	{
		if (talkGo == null)
		{
			return;
		}
		
		talkGo.gameObject.SetActive(true);
		var text = talkGo.transform.GetComponentInChildren<TMPro.TextMeshPro>();
		text.text = content;
		// Make size adaptive
		var fitter = text.GetComponent<ContentSizeFitter>();
		// Turning the ContentSizeFitter off and on again makes it re-fit to the new text. The
		// fitted size is read one frame later.
		fitter.enabled = false;
		fitter.enabled = true;
		Observable.NextFrame().Subscribe(_ =>
		{
			// The bubble is sized to the fitted text plus TALK_BORDER. The text is raised by its
			// own height plus half the vertical border.
			talkGo.size = text.rectTransform.sizeDelta + CustomVars.Instance.TALK_BORDER;
			text.transform.setLocalPosY(text.rectTransform.sizeDelta.y + CustomVars.Instance.TALK_BORDER.y / 2);
		});
		Observable.Timer(TimeSpan.FromSeconds(duration)).Subscribe(s =>
	    {
		    talkGo.gameObject.SetActive(false); 
		    if (cb != null) cb(); 
	    }).AddTo(gameObject);
	}
	/// <summary>
	/// props goes to BattleObject.Init together with this role and its camp. The steps run in order
	/// because the avatar feet box needs the shadow, and the FSM and jump setup come after the
	/// battle components exist.
	/// </summary>
	public virtual void Init(float[] props)
	{
		// Init Glow
		if (glow.size != Vector3.zero)
		{
			// An existing shadow is reused rather than instantiated again. Its sorting order of
			// -10 draws it beneath sprites with higher orders.
			if (shadow == null)
			{
				shadow = Instantiate(glow.prefab, transform, false);
			}
			shadow.Init(glow.offset, glow.size);
			Renderer renderer = shadow.GetComponent<Renderer>();
			if (renderer != null)
			{
				renderer.sortingOrder = -10;
			}

			avatar.InitRoleFeetBox(shadow.transform);
		}
		
		for (int i = 0; i < boneAttachments.Length; i++)
		{
			// Each configured prefab is instantiated as a child of the named bone, which is
			// fetched or created on the avatar.
			var slot = boneAttachments[i];
			var bone = avatar.GetOrCreateBone(slot.boneName);
			Instantiate(slot.attachment, bone);
		}


		avatar.Initialize();

		#region 初始
		battleObj = gameObject.GetSafeComponent<BattleObject>();
        battleBuff = gameObject.GetSafeComponent<BattleBuff>();
		// The buff component gets its role back-reference before BattleObject.Init runs.
		battleBuff.role = this;
	    battleObj.Init(props, this, roleCamp);
	    if (this is Player)
            GameUtils.GetModule<LevelManager>().PlayerObj = battleObj;

	    m_mainfsm = PlayMakerFSM.FindFsmOnGameObject(gameObject, "main");
	    m_beatenfsm = PlayMakerFSM.FindFsmOnGameObject(gameObject, "beaten");
	    m_beatenAcionfsm = PlayMakerFSM.FindFsmOnGameObject(gameObject, "beatenAction");
#endregion

		//Jump

		

		JumpAttr = new RoleJumpAttr();
		CurJumpHeight = 0;

		// Jumping runs every frame. The subscription is disposed with the gameObject.
		Observable.EveryUpdate().Subscribe(_=>
		{
			Jumping();
		}).AddTo(gameObject);
	}

	/// <summary>
	/// Adds val to the "hp" FsmInt of the first PlayMakerFSM on this object every interval seconds;
	/// for example, interval 2 and val 5 give +5 every 2 s. The subscription is not tied to the
	/// object, so the caller stops it by disposing the returned handle.
	/// </summary>
	public IDisposable StartRecoverHp(float interval, int val)
	{
		FsmInt hp = GetComponent<PlayMakerFSM>().Fsm.GetFsmInt("hp");
		return Observable.Interval(TimeSpan.FromSeconds(interval)).Subscribe(_ =>
		{
				hp.Value += val;
			});
	}

	#region jump
	public void StartJump(float _velocity, float _gravityDelta)
	{
		// A call made while a jump is in progress is ignored; nextJump only becomes true again on
		// landing.
		if (!JumpAttr.nextJump) return;
		JumpAttr.heightDelta = 0;
		JumpAttr.velocity = _velocity;
		JumpAttr.gavityDelta = _gravityDelta;
		JumpAttr.nextJump = false;
		JumpAttr.isJumping = true;
		JumpAttr.enterUpState = false;
		JumpAttr.enterDownState = false;
		JumpAttr.initY = avatar.skel.transform.localPosition.y;
	}

	/// <summary>
	/// Explicit per-frame integration. For example, with velocity 10, gravity 20 and deltaTime 0.1,
	/// the skeleton rises 1 unit and velocity becomes 8. When the height above initY drops to 0 or
	/// below, the skeleton snaps to initY and all jump state resets.
	/// </summary>
	private void Jumping()
	{
		if (JumpAttr.isJumping)
		{
			JumpAttr.heightDelta = JumpAttr.velocity * Time.deltaTime;
			JumpAttr.velocity = JumpAttr.velocity - JumpAttr.gavityDelta*Time.deltaTime;
			JumpAttr.realY = avatar.skel.transform.localPosition.y + JumpAttr.heightDelta;
			avatar.skel.transform.localPosition = new Vector3(avatar.skel.transform.localPosition.x, JumpAttr.realY, avatar.skel.transform.localPosition.z);
			CurJumpHeight = JumpAttr.realY - JumpAttr.initY;
			if (CurJumpHeight <= 0)
			{
				CurJumpHeight = 0;
				avatar.skel.transform.localPosition = new Vector3(avatar.skel.transform.localPosition.x, JumpAttr.initY, avatar.skel.transform.localPosition.z);
				JumpAttr.isJumping = false;
				JumpAttr.nextJump = true;
				JumpAttr.velocity = 0;
				JumpAttr.heightDelta = 0;
				JumpAttr.enterUpState = false;
				JumpAttr.enterDownState = false;
			}
		}
	}

	/// <summary>
	/// 跳跃下落攻击, 当timer 的时间过后 恢复原来的下落速度
	/// </summary>
	/// <param name="_velocity"></param>
	/// <param name="_gravityDelta"></param>
	public void StartJumpAttack(float _velocity, float _gravityDelta,float _timer = 1)
	{
			// Overwrites velocity and gravity in mid-air without starting a jump. Jumping only
			// applies them while isJumping is true. After _timer seconds the gravity saved here is
			// restored, and clearing the composite disposes the finished timer.
			CompositeDisposable task = new CompositeDisposable();

			JumpAttr.gavityDeltaBeforeAttack = JumpAttr.gavityDelta;
			JumpAttr.velocity = _velocity;
			JumpAttr.gavityDelta = _gravityDelta;

			Observable.Timer(TimeSpan.FromSeconds(_timer)).Subscribe(_ =>
				{
					JumpAttr.gavityDelta = JumpAttr.gavityDeltaBeforeAttack;
					task.Clear(); 
				})
				.AddTo(task);
	}
	#endregion

	public bool OnTheGround()
	{
		return CurJumpHeight <= 0;
	}


	/// <summary>
	/// Sends "WaitBeaten" to the "main" FSM; InNormalAction below sends "Stand" to the same FSM.
	/// </summary>
	public void InMachineAction() 
	{
		GameUtils.SendObjFsmEvent(gameObject, "WaitBeaten", "main");
		
	}

	public void InNormalAction()
	{
		GameUtils.SendObjFsmEvent(gameObject, "Stand", "main");
	}

	/// <summary>
	/// 停用一切动作
	/// </summary>
	public void StopAllAction()
 {
		// Freezes the role by setting the skeleton time scale to 0 and stopping avatar effects.
		// The main FSM is paused, and its state name is stored in m_mainStartName through the ref
		// argument so ContinueAllAction can resume it.
		isAnimation = false;
		m_timeScale = avatar.skel.timeScale;
		avatar.skel.timeScale = 0;
		avatar.StopAllEffect();
		GameUtils.StopFsmAction(m_mainfsm, ref m_mainStartName);
	}

	/// <summary>
	/// 继续一切动作
	/// </summary>
	public void ContinueAllAction()
	{
		// The time scale and isAnimation are restored even for a dead role, but a dead role skips
		// the FSM resume and the beatenAction reset.
		isAnimation = true;
		avatar.skel.timeScale = m_timeScale;
		if (IsDeath)
		{
			return;
		}
		// FSM references are looked up again if they were lost, before the resume call uses m_mainfsm.
		if (m_mainfsm == null && gameObject)
		{
			m_mainfsm = PlayMakerFSM.FindFsmOnGameObject(gameObject, "main");
			m_beatenfsm = PlayMakerFSM.FindFsmOnGameObject(gameObject, "beaten");
			m_beatenAcionfsm = PlayMakerFSM.FindFsmOnGameObject(gameObject, "beatenAction");
		}
		GameUtils.ContinueFsmAction(m_mainfsm, m_mainStartName);
		if (m_beatenAcionfsm)
		{
			m_beatenAcionfsm.SetState("BeatenEnd");
		}
	}

	public void ContinueDeathAction()
	{
		// Sends "Deadly" to the beaten FSM, resumes the main FSM at the saved state and ends
		// beatenAction. A Timer callback then sets isAnimation true and sends "Deadly" again, but
		// only if the beaten FSM still exists. The skeleton time scale is not restored here.
		if (m_mainfsm == null && gameObject)
		{
			m_mainfsm = PlayMakerFSM.FindFsmOnGameObject(gameObject, "main");
			m_beatenfsm = PlayMakerFSM.FindFsmOnGameObject(gameObject, "beaten");
			m_beatenAcionfsm = PlayMakerFSM.FindFsmOnGameObject(gameObject, "beatenAction");
		}
		if (m_beatenfsm)
		{
			m_beatenfsm.Fsm.Event("Deadly");
		}
		if (m_mainfsm)
		{
			GameUtils.ContinueFsmAction(m_mainfsm,m_mainStartName);
		}
		if (m_beatenAcionfsm)
		{
			m_beatenAcionfsm.SetState("BeatenEnd");
		}
		Timer.Instance.Add(0.1f, 1, () =>
		{
			if (m_beatenfsm != null && m_beatenfsm.Fsm != null)
			{
				isAnimation = true;
				m_beatenfsm.Fsm.Event("Deadly");
			}
		});
	}

	public void StopMoveAction()
	{
		// Removes the whole current speed: with mspd 3, adding -3 leaves 0, and ContinueMoveAction
		// adds the 3 back. Calling this twice before Continue stores 0, so the calls must be
		// paired.
		m_TempMoveSpeed = battleObj.GetProp(PropType.mspd);
		battleObj.AddProp(PropType.mspd, -m_TempMoveSpeed,0);
		InNormalAction();
	}

	public void ContinueMoveAction()
	{
		battleObj.AddProp(PropType.mspd, m_TempMoveSpeed,0);
		m_TempMoveSpeed = 0;
		InNormalAction();
	}

	/// <summary>
	/// These Stop/Continue pairs only flip the IsTurn, IsInjured and IsJump flags, which are read
	/// by code outside this class.
	/// </summary>
	public void StopTurnAction()
	{
		IsTurn = false;
	}

	public void ContinueTurnAction()
	{
		IsTurn = true;
	}

	public void StopInjuredAction()
	{
		IsInjured = false;
	}

	public void ContinueInjuredAction()
	{
		IsInjured = true;
	}

	public void StopJumpAction()
	{
		IsJump = false;
	}

	public void ContinueJumpAction()
	{
		IsJump = true;
	}
}
