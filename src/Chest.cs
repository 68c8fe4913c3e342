/*
 * Treasure chest that opens once, on a player attack-layer hit or a player-released object, or at
 * once when autoDrop is set. Opening marks it interacted, reports a Loot trigger, plays the open
 * animation and drops items by drop id, and camp chests resolve that id through talents. A chest
 * already interacted on load only shows its opened pose and never subscribes.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;
using Spine;
using Spine.Unity;

/// <summary>
/// 普通宝箱
/// </summary>
public class Chest : SceneItem
{
    [SerializeField] private int DropId;
    [SerializeField] private CampDropType CampType;
    [SerializeField] private ChestType SelfType = ChestType.Normal;
    /// <summary>
    /// 自动掉落东西不播动画
    /// </summary>
    [SerializeField] private bool autoDrop;
    /// <summary>
    /// 物品掉落是否伴随掉落动画
    /// </summary>
    [SerializeField] private bool withDropAni = true;

    private SkeletonAnimation m_skeletonAnimation;
    private const string OpenAnim = "open";

    protected override void Awake()
    {
        base.Awake();
        m_skeletonAnimation = GetComponent<SkeletonAnimation>();
    }

    protected override void Start()
    {
        base.Start();
        if (interacted)
        {
            if (m_skeletonAnimation != null)
            {
                TrackEntry _track = m_skeletonAnimation.state.SetAnimation(0, OpenAnim, false);
                // Jumping the track to its end shows the finished open pose without playing it.
                _track.TrackTime = _track.TrackEnd;
            }

            return;
        }

        if(autoDrop)
        {
            OnOpen();
            return;
        }

        transform.OnTriggerEnter2DAsObservable()
            .Subscribe(co =>
                {
                    if ((co.CompareTag(TagMgr.Player) && co.gameObject.layer == LayersMgr.AttackLayer) || co.CompareTag(TagMgr.PlayerRelease))
                    {
                        OnOpen();
                    }
                }).AddTo(gameObject);
    }

    public int GetType()
    {
        return (int)SelfType;
    }

    public void SetChestData(ChestType _type, int _dropId)
    {
        SelfType = _type;
        DropId = _dropId;
        // Clearing interacted lets a chest given new data be opened again.
        interacted = false;
        return;
    }

    public void OnOpen()
    {
        // Guards against a second open, such as two hits in one frame.
        if(interacted) { return; }
        SetInteracted();
        GameUtils.GetModule<TriggerManager>().TriggerAnalyze(TriggerType.Loot, this, null);
        if (m_skeletonAnimation != null)
        {
            m_skeletonAnimation.state.SetAnimation(0, OpenAnim, false);
        }

        // With CampType None the set DropId is dropped as is; otherwise the talent module maps it
        // using the camp.
        ItemCollect.AddDrop(
            CampType == CampDropType.None ? 
            DropId : GameUtils.GetModule<TalentManager>().GetTalentData<int>(TalentEffectType.Drop, DropId, (int)CampType, null),
            transform.position,
            withDropAni);
    }
}
