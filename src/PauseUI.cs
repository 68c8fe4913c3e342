/*
 * Runs the pause menu. OnGetComp wires the back, continue and restart buttons and a tab bar whose
 * toggles each show the view at the same child index. Init enables the back button only while in
 * battle and closes item pop-ups. Continue and restart set time scale to 1 and switch the battle
 * view back; restart also records a quit and restarts the room. Back freezes time and asks for
 * confirmation. Confirming opens the talent screen, whose close button records a quit, sends a
 * level-cancel event and leaves the level. Declining resumes time.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PauseUI : UIBase
{
    public override void OnGetComp()
    {
        this.transform.Find("BackBtn").GetComponent<Button>().AddListenerPlayAudio(OnClickBackBtn);
        this.transform.Find("GoOnBtn").GetComponent<Button>().AddListenerPlayAudio(OnClickGoOnBtn);
        this.transform.Find("RebootBtn").GetComponent<Button>().AddListenerPlayAudio(OnClickRebootBtn);


        var btns = this.transform.Find("Btns");
        var views = this.transform.Find("Views");

        GameObject lastView = null;
        

        for (int i = 0; i < btns.transform.childCount; i++)
        {
    
            // i is copied so each listener captures its own index rather than the shared loop
            // variable.
            int index = i;
            var toggle = btns.transform.GetChild(i).GetComponent<Toggle>();
            
            toggle.onValueChanged.AddListener(isOn =>
            {
                if (!isOn)
                    return;
    
                // lastView is shared by all listeners, so selecting a tab hides the previously
                // shown view before showing the new one.
                if (lastView!=null)
                { 
                    lastView.SetActive(false);
                }
                lastView = views.GetChild(index).gameObject;
                lastView.SetActive(true);
            });
        }
        

        var firstBtn = btns.transform.GetChild(0).GetComponent<Toggle>();
        
        // Invoking the event directly runs the listener for tab 0 without changing the toggle's
        // isOn.
        firstBtn.onValueChanged.Invoke(true);
        
        // The other views are hidden explicitly. This needs Views to have at least as many
        // children as Btns.
        for (int i = 1; i < btns.transform.childCount; i++)
        {
            views.GetChild(i).gameObject.SetActive(false);
        }
    }

    public override void Init()
    {
        base.Init();
        this.transform.Find("BackBtn").GetComponent<Button>().interactable = GameUtils.GetModule<LevelManager>().InBattle();
        Singleton<ItemUiPopmgr>.Instance.AllClose();
    }
    public override void Uninit()
    {
        base.Uninit();
    }

    private void OnClickBackBtn()
    {
        Close();
        // Time stays frozen until the player declines or closes the talent screen, both of which
        // reset it to 1.
        Time.timeScale = 0;
        GameUtils.BattleUi.SwitchBattleView(true);
        Singleton<UIManager>.Instance.LoadUI<ConfirmBox>(GlobalConfig.ConfirmBox, ui =>
        {
            ui.OnShow(new ConfirmInfo(CSV.scenario.getline(StringTool.toString(18)).content, succ => {
                if (succ)
                {
                    var talentUi = Singleton<UIManager>.Instance.LoadUI("TalentUI", "ui") as TalentUI;
                    talentUi.m_closeBtn.onClick.AddListener(()=> {
                        Time.timeScale = 1f;
                        GameUtils.Hero.gamingDataMgr.stasticsData.OnLevelFinished(LevelFinishedType.Quit);
                        // The cancel event carries the current room id, room index and bonus
                        // description.
                        GameManager.Instance.platformGateway.SendEvent(GlobalConfig.leveluse, new object[]
                        {GlobalConfig.level_cancel,GameUtils.GetModule<LevelManager>().GetCurRoomInfo().Id,GameUtils.GetModule<LevelManager>().GetCurRoomIndex()
                        ,GameUtils.GetModule<LevelManager>().InBonusDesc()});
                        GameUtils.GetModule<LevelManager>().Quit(false, true);
                    });
                }
                else
                {
                    Time.timeScale = 1f;
                }
            }));
        });
        
    }

    private void OnClickGoOnBtn()
    {
        Time.timeScale = 1;
        Close();
        GameUtils.BattleUi.SwitchBattleView(true);
    }

    void OnClickRebootBtn()
    {
        GameUtils.Hero.gamingDataMgr.stasticsData.OnLevelFinished(LevelFinishedType.Quit);
        Time.timeScale = 1;
        Close();
        GameUtils.BattleUi.SwitchBattleView(true);
        GameUtils.GetModule<LevelManager>().RestartCurRoom();
    }
}
