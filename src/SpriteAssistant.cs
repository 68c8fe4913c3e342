/*
 * Drives a companion sprite. It picks which configured attack skill to use, tracks per-skill
 * cooldown timestamps and chooses an item to go and collect. Start builds skillInfos in the same
 * order as the serialized skills array, and CheckSkill reads both arrays with one index, so
 * InitSkills must run before GetSkill, CastSkill or GetSkillReaminCd. Refresh rebuilds CurrSkills
 * from the current level's skill ids, and GetSkill only considers that list. The global SwitchRoom
 * event hides the sprite, and PlayerActivation brings it back next to the hero.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;
using Spine.Unity;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;
using DG.Tweening.Core;
using CSV;
using System;


public class SpriteAssistant : MonoBehaviour
{
    /// <summary>
    /// Full set of skills this sprite can have. CurrSkills and skillInfos are both drawn from it,
    /// and ids are matched against it.
    /// </summary>
    [SerializeField]
    AttackSkill[] skills;
    public SkeletonAnimation skel;

    public string Id { get; set; }

    public SpriteData SpriteData { get; set; }

    public List<AttackSkill> CurrSkills
    {
        get { return m_CurrSkills; }
    }

    readonly List<AttackSkill> m_CurrSkills = new List<AttackSkill>();

    SpriteData.SkillInfo[] skillInfos;

    public void Awake()
    {
        // The handlers are registered in Awake, not OnEnable, so they stay alive while Silent has
        // the object deactivated and PlayerActivation can still reach Activate. OnDestroy removes
        // the same pair.
        vp_GlobalEvent.Register("SwitchRoom", Silent);
        vp_GlobalEvent.Register("PlayerActivation", Activate);
    }

    public void OnDestroy()
    {
        vp_GlobalEvent.Unregister("SwitchRoom", Silent);
        vp_GlobalEvent.Unregister("PlayerActivation", Activate);
    }

    void Activate()
    {
        gameObject.SetActive(true);
        gameObject.GetComponent<PlayMakerFSM>().Fsm.Event("Init");
        transform.position = GameUtils.Hero.transform.position;
    }

    void Silent()
    {
        gameObject.SetActive(false);
    }

    private void Start()
    {
        skel.Initialize(true);
        InitSkills();
        skel.Skeleton.SetSkin(SpriteData.CurLevel.skin);
    }

    public void Refresh()
    {
        // Level skills are added in skillIds order. If several serialized skills share an id,
        // every one of them is added.
        m_CurrSkills.Clear();
        skel.Skeleton.SetSkin(SpriteData.CurLevel.skin);
        for (int i = 0; i < SpriteData.CurLevel.skillIds.Length; i++)
        {
            int id = SpriteData.CurLevel.skillIds[i];
            for (int j = 0; j < skills.Length; j++)
            {
                if (skills[j].id == id)
                {
                    m_CurrSkills.Add(skills[j]);
                }
            }
        }
    }

    void InitSkills()
    {
        skillInfos = new SpriteData.SkillInfo[skills.Length];

        for (int i = 0; i < skillInfos.Length; i++)
        {
            skillInfos[i] = new SpriteData.SkillInfo();
            skillInfos[i].id = skills[i].id;
            skillInfos[i].initCd = skills[i].cd;
            skillInfos[i].type = skills[i].type;
            // The timestamp is backdated by the info's cd rather than set to the current time.
            skillInfos[i].timestamp = Time.time - skillInfos[i].cd;
        }
    }

    public AttackSkill GetSkill()
    {
        // Starts at zero, so any skill with priority 0 or more can qualify. CheckSkill accepts
        // equal priority, so ties go to the later skill: priorities 1, 3, 3 select the third.
        int priority = 0;
        AttackSkill s = null;
        var enemy = GameUtils.Hero.GetEnemyInArea();
        for (int i = 0; i < m_CurrSkills.Count; i++)
        {
            AttackSkill a = CheckSkill(m_CurrSkills[i].id, priority, enemy);
            if (a != null)
            {
                priority = a.priority;
                s = a;
            }
        }
        return s;
    }

	[SerializeField] private float m_CollectInterval;

	public float LastCollectTime { get; set; }
	
	private List<GameObject> itemObjlist = new List<GameObject> ();
	private CompositeDisposable _collectCom;
	
	public GameObject _collectGameObject;

	public void SetCollectGameObject( GameObject go )
	{
		itemObjlist.Add (go);
	}

	public GameObject GetCollectGo(float CollectScope)
	{
		// While a chosen item is still alive, it is returned without any other checks.
		if (_collectGameObject != null) {
			return _collectGameObject;
		}

		// After an item is destroyed, no new one is picked until m_CollectInterval has passed.
		// With an interval of 2 and a destruction at time 10, the next pick needs Time.time above
		// 12.
		if (LastCollectTime + m_CollectInterval < Time.time) {
			if (itemObjlist.Count > 0) {
				GameObject go = null;
				for (var i = 0; i < itemObjlist.Count; i++) {
					go = itemObjlist [i];
					if (go) {
						// Only an item at CollectScope or farther from the sprite is taken, and
						// the first such one in list order wins.
						if ( Vector2.Distance (go.transform.position,transform.position) >= CollectScope) {
							itemObjlist.Remove (go);
							_collectCom = new CompositeDisposable ();
							// When the chosen item is destroyed, this subscription records the
							// time, frees the slot for a new pick and disposes itself.
							go.transform.OnDestroyAsObservable ().Subscribe (_ => {
								LastCollectTime = Time.time;
								_collectGameObject = null;
								_collectCom.Dispose ();
								_collectCom = null;
							}).AddTo (_collectCom);
							_collectGameObject = go;
							return go;
						}
					} else {
						// Destroyed entries are dropped from the list as the scan meets them.
						itemObjlist.Remove (go);
					}
				}
			}
		}
		return null;

	}


    private AttackSkill CheckSkill(int id, int priority, GameObject enemy)
    {
        int skillIdx = System.Array.FindIndex(skills, skill => { return skill.id == id; });
        if (skillIdx == -1)
        {
            return null;
        }

        // A skill qualifies only when its info shows no remaining cooldown. skillIdx indexes both
        // arrays because InitSkills built them in parallel.
        if (Mathf.Approximately(0, skillInfos[skillIdx].remainCd))
        {
            AttackSkill s = skills[skillIdx];
            if (s.priority >= priority)
            {
                // Damage skills need an enemy in the hero's area and aim at it. Assistant skills
                // aim at the player. Any other sign returns null. The target is written onto the
                // shared skill object.
                switch (s.sign)
                {
                    case SkillSign.Damage:
                        if (enemy != null)
                        {
                            // 伤害技能
                            s.target = enemy;
                            
                            return s;
                        }
                        break;
                    case SkillSign.Assistant:
                        // 辅助技能
                        s.target = Player.current.gameObject;
    
                        return s;
                }
            }
        }
        return null;
    }

    public void CastSkill(int id)
    {
        int skillIdx = System.Array.FindIndex(skillInfos, skill => { return skill.id == id; });
        if (skillIdx == -1)
        {
            return;
        }

        // Starts the cooldown by stamping the cast time. An id not in skillInfos is ignored.
        skillInfos[skillIdx].timestamp = Time.time;
    }

    public float GetSkillReaminCd(int id)
    {
        SpriteData.SkillInfo info = System.Array.Find(skillInfos, skill => { return skill.id == id; });
        return info.remainCd;
    }
}
