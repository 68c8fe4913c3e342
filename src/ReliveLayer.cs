/*
 * Runs the death and revive screen. Show fades the mask in, then shows the view, plays "die2" on
 * the next frame and fills in the diamond price and loss counts. It then runs the first-death
 * dialogue once per save, or starts a countdown. Confirm pays diamonds and revives. Cancel,
 * countdown expiry and the end of the dialogue all call OnRevive(false), which opens the talent
 * screen; closing that screen quits the level. Button listeners are added in OnEnable and removed
 * in OnDisable so they don't stack across showings.
 */
using Spine;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UniRx;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ReliveLayer : MonoBehaviour {
    public Text title;
    public Button cancel;
    public Button confirm;
    public Button ad;
    public Text timeText;
    public Text diamond;
    public Text EnergyLoss;
    public Text TreasuresLoss;
    public SkeletonGraphic SG;
    public Transform m_dialogue;
    public Button m_dialogue_next;
    public Text m_dialogue_content;
    public Text m_dialogue_tag;
    public Image m_MaskLayer;
    public GameObject m_View;
    CompositeDisposable com;
    private float m_duration;
    private int DialogueID;

    private void OnEnable()
    {
            confirm.AddListenerPlayAudio(() => {
                // The price is indexed by how many revives this level has already used; a second
                // revive reads index 1.
                AssetPair cost = new AssetPair(AssetType.DIAMOND, CustomVars.Instance.RELIVE_COST_DIAMOND[GameUtils.GetModule<LevelManager>().CurLevelRelieveCount]);
                // If the cost can't be paid, a tip is shown and nothing else changes: the layer
                // stays open and the countdown keeps running.
                if (CustomExtends.CheckCost(cost))
                {
                    GameUtils.GetModule<ItemManager>().GetItemEntity(cost.type).Count -= cost.value;
                    OnRevive(true);
                }
                else
                {
                    GameUtils.ShowTips(CSV.scenario.getline(StringTool.toString(17)).content);
                }
            });
        cancel.AddListenerPlayAudio(() =>
        {
            OnRevive(false);
        });
    }

    private void OnDisable()
    {
        this.confirm.onClick.RemoveAllListeners();
        this.cancel.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Disposing com ends the countdown subscription. Nothing happens if no countdown was started.
    /// </summary>
    void StopTime()
    {
        if (com != null)
        {
            com.Dispose();
        }
    }

    public void Show(float duration)
    {
        m_duration = duration;

        this.m_View.SetActive(false);

        // Multiplying a Color by 0.4 scales all four channels. The alpha then fades to 1 over one
        // second before the view appears.
        m_MaskLayer.color *= 0.4f;
        m_MaskLayer.DOFade(1, 1).onComplete += ()=>
        {
            this.m_View.SetActive(true);
            
            Observable.NextFrame().Subscribe(_ =>
            {
                TrackEntry entry = SG.AnimationState.SetAnimation(0, "die2", false);
                entry.TrackTime = 0.0f;
            });
            // Paying is allowed only while the revive count is below ReliveMaxCount. Otherwise the
            // price label is hidden and confirm is disabled.
            bool canRelieveCost = GameUtils.GetModule<LevelManager>().CurLevelRelieveCount < GlobalConfig.ReliveMaxCount;
            diamond.gameObject.SetActive(canRelieveCost);
            confirm.interactable = canRelieveCost;
            EnergyLoss.text = StringTool.toString(GameUtils.GetModule<ItemManager>().GetEnergyLossNum());
            TreasuresLoss.text = StringTool.toString(GameUtils.GetModule<ItemManager>().GetTreasuresLossNum());
            if (canRelieveCost)
            {
                diamond.text = StringTool.toString(CustomVars.Instance.RELIVE_COST_DIAMOND[GameUtils.GetModule<LevelManager>().CurLevelRelieveCount]);
            }
            m_dialogue.gameObject.SetActive(false);
            // A saved OneDie value of 0 means the dialogue hasn't been shown. It is set to 1 first
            // so the dialogue appears once per save, and in that case no countdown runs.
            if (Singleton<SaveManager>.Instance.GetSaveKey(SaveManager.SaveKey.OneDie) == 0)
            {
                Singleton<SaveManager>.Instance.SetSaveKey(SaveManager.SaveKey.OneDie, 1);
                ShowDialogue();
            }
            else
            {
                this.countdown();
            }
        };
    }
    public void ShowDialogue()
    {
        this.m_dialogue.gameObject.SetActive(true);
        m_dialogue_tag.text = CSV.scenario.getline(StringTool.toString(11)).content;
        List<string> idlist = new List<string>();
        // Collects, in table order, the ids of scenario lines whose type is 2; these lines form
        // the dialogue script.
        for (int i = 1; i <= CSV.scenario.Instance().num(); i++)
        {
            if (CSV.scenario.getline(StringTool.toString(i)).type == 2)
            {
                idlist.Add(StringTool.toString(i));
            }
        }
        // DialogueID is a field that is never reset here, so a later call continues from its
        // current value.
        m_dialogue_content.text = CSV.scenario.getline(idlist[DialogueID]).content;
        m_dialogue_next.onClick.AddListener(() =>
        {
            DialogueID++;
            // Once past the last line, the listener is removed and the player is treated as not
            // revived.
            if (DialogueID == idlist.Count)
            {
                m_dialogue_next.onClick.RemoveAllListeners();
                OnRevive(false);
                m_dialogue.gameObject.SetActive(false);
            }
            else
            {
                m_dialogue_content.text = CSV.scenario.getline(idlist[DialogueID]).content;
            }
        });
    }
    public void countdown()
    {
        com = new CompositeDisposable();
        var time = m_duration;
        // 记录时间
        Observable.EveryUpdate().Subscribe(_ =>
        {
            // Unscaled time keeps the countdown running even at timeScale 0. The label shows
            // truncated seconds, so 4.7 left shows "(4)".
            time -= Time.unscaledDeltaTime;
            timeText.text = string.Format("({0})", (int)time);
            if (time < 0f)
            {
                com.Dispose();
                OnRevive(false);
            }
        }).AddTo(com).AddTo(this.gameObject);
    }


    void OnRevive(bool succ)
    {
        StopTime();
        if (succ)
        {
            // Raising the count makes the next revive read the next price.
            GameUtils.GetModule<LevelManager>().CurLevelRelieveCount++;
            vp_TargetEvent<float>.Send(GameUtils.Hero, "OnPlayerRelive", 1f, vp_TargetEventOptions.DontRequireReceiver);
        }
        else
        {
            var talentUi = Singleton<UIManager>.Instance.LoadUI("TalentUI", "ui") as TalentUI;
            talentUi.m_closeBtn.onClick.AddListener(() => {
                GameUtils.GetModule<LevelManager>().Quit(false,false);
            });
        }
        GameUtils.Hero.gamingDataMgr.stasticsData.DeadCount++;
        this.gameObject.SetActive(false);
    }
}
