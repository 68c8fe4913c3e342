/*
 * Turns each active child of skillsTrans into a pickup pedestal. When the player, on the default
 * layer, enters a child's 2D trigger, the child's "DiZuo" transform shrinks to 75% and the battle
 * UI is handed an ItemTrigger for that slot. Leaving restores the scale, exits the NPC prompt and
 * closes SkillView. Triggering an ItemTrigger spawns that slot's drop and disables every child's
 * collider. SkillUITrigger only loads the skill UI.
 */
using DG.Tweening;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System;

public class Altar : Npc
{
    public Transform altar;
    public Transform skillsTrans;

    
    
        private void Start()
    {
        
        // The loop index i, not a count of active children, picks the drop id, so
        // ALTAR_SKILLS_DROPID is indexed by child position and an inactive child just leaves its
        // entry unused.
        for (int i = 0; i < skillsTrans.childCount; i++)
        {
            Transform trans_i = skillsTrans.GetChild(i);
            if (trans_i.gameObject.activeSelf == false)
            {
                continue;
            }

            Transform pedestalTrans = trans_i.FindDeepChild("DiZuo");
            // The starting scale is read once per child and captured by both closures, so each
            // pedestal returns to its own size, e.g. an x of 2 shrinks to 1.5 and grows back to 2.
            float originScaleX = pedestalTrans.localScale.x;
            float originScaleY = pedestalTrans.localScale.y;
            ItemTrigger itemTrigger = new ItemTrigger(CustomVars.Instance.ALTAR_SKILLS_DROPID[i], trans_i.transform.position, this,i);
            // AddTo ties both subscriptions to the altar's game object, so they end when it is
            // destroyed.
            trans_i.transform.OnTriggerEnter2DAsObservable().Subscribe(collider2D =>
                {
                    if (collider2D.CompareTag(TagMgr.Player) && collider2D.gameObject.layer == LayersMgr.DefaultLayer)
                    {
                        pedestalTrans.DOScaleX(originScaleX * 0.75f, 0.5f);
                        pedestalTrans.DOScaleY(originScaleY * 0.75f, 0.5f);
                        GameUtils.BattleUi.OnEnterNpc(itemTrigger, NpcBtnDisplayType.Talk);
                    }

                })
                .AddTo(gameObject);
            trans_i.transform.OnTriggerExit2DAsObservable().Subscribe(collider2D =>
                {
                    if (collider2D.CompareTag(TagMgr.Player) && collider2D.gameObject.layer == LayersMgr.DefaultLayer)
                    {
                        pedestalTrans.DOScaleX(originScaleX, 0.5f);
                        pedestalTrans.DOScaleY(originScaleY, 0.5f);
                        GameUtils.BattleUi.OnExitNpc();
                        Singleton<UIManager>.Instance.CloseUI<SkillView>(10f);
                    }
                })
                .AddTo(gameObject);
        }
        
    }
    
    
    
    
    
    
    
    public class ItemTrigger : INpcTrigger
    {
        private int _dropId;
        private Vector3 _pos;
        private Altar altar;
        private int index;
        
        public ItemTrigger(int id,Vector3 pos,Altar a,int _index)
        {
            _dropId = id;
            _pos = pos;
            altar = a;
            index = _index;
        }

        public void Trigger()
        {
            // The drop is looked up through the talent manager from this slot's drop id and index,
            // then spawned at the pedestal's position.
            ItemCollect.AddDrop(GameUtils.GetModule<TalentManager>().GetTalentData<int>(TalentEffectType.Drop, _dropId,2,index),_pos,true);

            // Every child, active or not, has its collider turned off, so no pedestal reacts to
            // the player afterwards.
            for (int i = 0; i < altar.skillsTrans.childCount; i++)
            {
                altar.skillsTrans.GetChild(i).GetComponent<Collider2D>().enabled = false;
            }
        }
    }




    public class SkillUITrigger : INpcTrigger
    {
        public SkillUITrigger()
        {
        }

        public void Trigger()
        {
            Singleton<UIManager>.Instance.LoadUI(GlobalConfig.SkillUI,"ui");
        }
    }
}
