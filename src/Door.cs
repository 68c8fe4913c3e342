/*
 * Room door that sends the player on through its EnterPos trigger and plays Spine open and close
 * animations. Close and open each play once, and then a one-shot Complete handler switches to the
 * matching idle, which also turns the Obstacle blocker on or off. Visibility swaps between the
 * animated door and the Item object, and HideAll turns off both plus the obstacle.
 */
using UnityEngine;
using UniRx.Triggers;
using Spine.Unity;
using Spine;

/// <summary>
/// 门
/// </summary>
public class Door : BasicDoor {

    private enum DoorAnim
    {
        Open,
        Close,
        StayOpen,
        StayClose
    }

    public DoorPos pos;

	private GameObject m_obstacle;
	private GameObject m_item;
	private Transform m_arrow;
    private SkeletonAnimation m_anim;

	override protected void Awake () {
		base.Awake ();
		m_obstacle = transform.Find ("Obstacle").gameObject;
		m_item = transform.Find ("Item").gameObject;
		m_arrow = transform.Find ("jianTou");
        m_anim = transform.Find("Anim").GetComponent<SkeletonAnimation>();
		// Replacing triggerTrans here, before the base Start subscribes, makes the EnterPos child
		// the trigger instead of the door root; GetEnterPos and SwitchColliderStatus also use it.
		triggerTrans = transform.Find ("EnterPos");
	}

	protected override void TriggerEvent()
	{
		GameUtils.GetModule<LevelManager> ().UpdateGameScene (pos);
	}
        
    // 待机-待开
    public void PlayCloseAnim()
    {
		m_anim.state.SetAnimation (0, GetAnim(DoorAnim.Close), false);
        // The handler removes itself on its first call, which comes from the first completion of
        // any track on this state.
        m_anim.state.Complete += OnplayCloseComplete;
    }
    void OnplayCloseComplete(Spine.TrackEntry trackEntry)
    {
        m_anim.state.Complete -= OnplayCloseComplete;
        PlayStayCloseAnim();
    }
    // 待机-关
    public void PlayStayCloseAnim()
    {
		m_anim.state.SetAnimation (0, GetAnim(DoorAnim.StayClose), false);
        // The idle-closed state also turns on the obstacle, so the door blocks movement.
        m_obstacle.SetActive(true);
    }
    // 待开-开
    public void PlayOpenAnim()
    {
		m_anim.state.SetAnimation (0, GetAnim(DoorAnim.Open), false);
        m_anim.state.Complete += OnplayOpenComplete;
    }
    void OnplayOpenComplete(Spine.TrackEntry trackEntry)
    {
        m_anim.state.Complete -= OnplayOpenComplete;
        PlayStayOpenAnim();
    }
    // 待机-开
    public void PlayStayOpenAnim()
    {
		if(m_arrow != null)
			m_arrow.gameObject.SetActive(true);
		m_anim.state.SetAnimation (0, GetAnim(DoorAnim.StayOpen), false);
        m_obstacle.SetActive(false);
    }
		
	public void SwitchColliderStatus(bool _enable)
    {
        triggerTrans.GetComponent<Collider2D>().enabled = _enable;
    }
	public Vector3 GetEnterPos(){
		return triggerTrans.position;
	}
	public void SetVisibleStatus(bool _visible){
        m_anim.gameObject.SetActive(_visible);
        // The Item object shows only while the animated door is hidden.
        m_item.SetActive(!_visible);
	}
	public void HideAll(){
        m_anim.gameObject.SetActive(false);
        m_item.SetActive(false);
        m_obstacle.SetActive(false);
	}

	string GetAnim(DoorAnim _anim)
	{
		switch (_anim) 
		{
		case DoorAnim.Open:
			return "hit_down";
		case DoorAnim.Close:
			return "hit_up";
		case DoorAnim.StayOpen:
			return "stand_down";
		case DoorAnim.StayClose:
			return "stand_up";
		default:
			return "stand_up";
		}
	}



}
