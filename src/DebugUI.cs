/*
 * Debug and GM overlay for a running level. OnGetComp finds every widget by fixed child path,
 * builds a command grid from m_GmCommand plus a category grid from m_GmTypeCommand, and sets up
 * the render and camera-effect panels; Init attaches the button listeners and fills the map and
 * hero stat panels, and Uninit removes those listeners. Commands are "label:type,args" strings:
 * clicking one copies its part after the colon into the input field, and ResponseSned splits that
 * text on commas and dispatches on the first field to FSM events, items, hero props, time scale,
 * drops or opening a UI.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 调试讨论界面
/// </summary>
public class DebugUI : UIBase
{
    //按钮
    private Button m_closeBtn;
    private Button m_changeEquipBtn;
    private Button m_killAllBtn;
    private Button m_addGoldBtn;
    private Button m_addEnergyBtn;
    private Button m_addAttackBtn;
    private Button m_addHpBtn;
    private Button m_addDevillimtBtn;
    private Button m_switchSceneBtn;
    private Button m_SwitchCamEff;
    private Button m_RenderBtn;
    //调试地图信息
    private MapDebugInfo m_mapDebugInfo;
    private PlayerDebugInfo m_playerDebugInfo;

    private Transform _transform;

    //GM面板
    private Button m_ItemB;
    private Button m_SnedB;
    private Button m_SendGMButtonB;
    private Text m_InstructionsT;
    private InputField m_SendCommandT;
    private GridLayoutGroup m_GridG;
    private GridLayoutGroup m_typeGrid;
    private Transform m_GMPanel;

    private List<Button> m_RenderBtnList;
    private GameObject m_RenderPanel;
    private GameObject m_CamEffPanel;

    /// <summary>
    /// One node per m_GmCommand entry, in the same order, pairing the command's type digit with its
    /// cloned button so the category buttons can filter the grid.
    /// </summary>
    private List<node> GmCommandList = new List<node>();

    public Sprite[] sprite;

    #region GM指令;点击按钮执行消息指令
    // 1=执行FSM事件,  执行Player事件 = "1,Player,main,TakeDamage"(格式为1,FSMObj,FSM,Message), 
    // 执行其他物体事件1 = "1,boss,main,PlayVL"(格式为1,tag,FSM,Message), 
    // 执行其他物体事件2 = "1,boss,boss,Event_Die"(格式为1,tag,FSM,Message), 
    // 添加背包道具 = "2,10004,101"(格式为2,道具ID,道具个数), 
    // 添加血瓶 = "2,4,101"(格式为2,血瓶类型(1为大血瓶，2为小血瓶，3为大蓝瓶，4为小蓝瓶)，数量), 
    // 修改生命上限 = "3,0,100"(格式为3,属性的ID(从0开始排序，生命0，攻击1，防御2，攻击速度3，移动速度4，暴击加成5，暴击率6，重量7)，修改后的值), 
    // 运行速度 = "4,0.95"(格式为4,修改后的值), 
    // 掉落道具 = "5,dropid,100"(格式为5,道具(1=物品、2=药水、3=图纸、4=武器、5=技能)，dorpid，掉落数量), 
    //打开界面 = "6,PauseUI"(格式为6,打开界面的名字)

    //皇家斗咋：= "1,bird1,main,PlayVL"(格式为1，tag，FSM,Message)
    //施毒 = "1,Player,main,SetDizzy"(格式为1，tag，FSM，Message)
    //SetDizzy 眩晕 
    //WaitTime 无敌
    #endregion
    private string[] m_GmCommand = { "主角受击:1,Player,main,WaitBeaten","鱼怪受击:1,yuguai,main,WaitBeaten",
        "增加道具:2,10004,100",
        "增加血瓶:2,4,10",
        "生命:3,0,1000",
        "攻击:3,1,100",
        "防御:3,2,100",
        "攻击速度:3,3,10",
        "移动速度:3,4,1000",
        "暴击加成:3,5,10",
        "暴击率:3,6,0.5",
        "重量:3,7,100",
        "物理吸血(吸造成伤害的百分比):3,8,100",
        "击杀敌方回复血量(自身的百分比)  :3,9,100",
        "对敌方的伤害加成:3,10,100",
        "自身受到伤害的减免:3,11,100",
        "技能冷却时间减少:3,12,10",
        "Buff持续时间减少:3,13,10",
         "游戏运行速度:4,0.95",
        "毒剑:5,51104,1",
        "雷剑:5,51112,1",
        "雷匕:5,51304,1",
        "火匕:5,51307,1",
        "魔弓:5,51504,1",
        "冰弓:5,51506,1",
        "潜能护甲:5,52007,1",
        "精灵护甲:5,52008,1",
        "幸运怀表:5,53013,1",
        "恶魔契约:5,53014,1",




        "火柱冲击:5,20101,1",
        "闪光火球:5,20102,1",
        "狂暴之炎:5,20103,1",
        "冰霜炸弹:5,20201,1",
        "极寒冰锥:5,20202,1",
        "冰冻陷阱:5,20203,1",
        "雷电旋涡:5,20301,1",
        "雷爆箭:5,20302,1",
        "闪电瞬斩:5,20303,1",
        "重岩箭:5,20401,1",
        "地之突刺:5,20402,1",
        "巨石拳:5,20403,1",


        "生命药剂:5,81001,1",
        "力量药剂:5,81004,1",
        "守护药剂:5,81007,1",
        "狂暴药剂:5,81010,1",
        "火焰药剂:5,82001,1",
        "冰霜药剂:5,82002,1",
        "猛毒药剂:5,82003,1",
        "闪电药剂:5,82004,1",

        "恶魔剑图纸:5,41106,1",
        "恶魔弓图纸:5,41504,1",
        "潜能甲图纸:5,42007,1",
        "避雷指图纸:5,43012,1",

        "暂停界面:6,PauseUI",
        "装备弹框:6,EquipShowUI",
        "技能拾取弹框:6,SkillView",
         "药水弹框:6,MagicView",
        "图纸界面:6,BlueprintView",
        "元素祭坛:6,SkillUI",
        "元素之力:6,TalentUI",
        "精灵界面:6,SpriteUI",
        "精灵弹框:6,SpriteUI",
        "剧情对话:6,StoryUI",
        "切换场景界面:6,SwitchSceneUI",
        "成果提交图纸:6,SubmitUI",
        "恶魔之魂:6,DevilUI",
        "铁匠铺:6,SmithyUI",
    };

    /// <summary>
    /// Each entry is "label,type"; the type number matches the first field of the command strings
    /// and selects which command buttons are shown.
    /// </summary>
    private string[] m_GmTypeCommand = {
        "状态机发消息,1",
        "增加道具,2",
        "属性,3",
        "运行速度,4",
        "掉落道具,5",
        "打开界面,6",
    };

    public override void OnGetComp()
    {
        _transform = transform;
        Transform rBtnList = _transform.Find("BtnList");
        m_closeBtn = _transform.Find("closeBtn").GetComponent<Button>();
        m_changeEquipBtn = rBtnList.Find("changeEquipButton").GetComponent<Button>();
        m_killAllBtn = rBtnList.Find("killAllButton").GetComponent<Button>();
        m_addGoldBtn = rBtnList.Find("addGoldButton").GetComponent<Button>();
        m_addEnergyBtn = rBtnList.Find("addEnergyButton").GetComponent<Button>();
        m_addAttackBtn = rBtnList.Find("addAttackButton").GetComponent<Button>();
        m_addHpBtn = rBtnList.Find("addHpButton").GetComponent<Button>();
        m_addDevillimtBtn = rBtnList.Find("addDevilLimitButton").GetComponent<Button>();
        m_switchSceneBtn = rBtnList.Find("SwitchSceneBtn").GetComponent<Button>();
        m_SwitchCamEff = rBtnList.Find("SwitchCamEff").GetComponent<Button>();
        m_SendGMButtonB = rBtnList.Find("SendGMButton").GetComponent<Button>();
        m_RenderBtn = rBtnList.Find("RenderBtn").GetComponent<Button>();
        
        
        Transform mapDebugPanel = _transform.Find("mapDebugPanel");
        m_mapDebugInfo = new MapDebugInfo();
        m_mapDebugInfo.levelInfo = mapDebugPanel.Find("levelInfo").GetComponent<Text>();
        m_mapDebugInfo.bonusMap = mapDebugPanel.Find("bonusMap").GetComponent<Text>();
        m_mapDebugInfo.inDoor = mapDebugPanel.Find("inDoor").GetComponent<Text>();
        m_mapDebugInfo.outDoor = mapDebugPanel.Find("outDoor").GetComponent<Text>();
        m_mapDebugInfo.mapType = mapDebugPanel.Find("mapType").GetComponent<Text>();
        m_mapDebugInfo.mapName = mapDebugPanel.Find("mapName").GetComponent<Text>();
        m_mapDebugInfo.mapID = mapDebugPanel.Find("mapID").GetComponent<Text>();
        m_mapDebugInfo.mapPrefab = mapDebugPanel.Find("mapPrefab").GetComponent<Text>();



        Transform rplayerInfoPanel = _transform.Find("playerInfoPanel");
        m_playerDebugInfo = new PlayerDebugInfo();
        m_playerDebugInfo.hp = rplayerInfoPanel.Find("hp").GetComponent<Text>();
        m_playerDebugInfo.atk = rplayerInfoPanel.Find("atk").GetComponent<Text>();
        m_playerDebugInfo.def = rplayerInfoPanel.Find("def").GetComponent<Text>();
        m_playerDebugInfo.aspd = rplayerInfoPanel.Find("aspd").GetComponent<Text>();
        m_playerDebugInfo.mspd = rplayerInfoPanel.Find("mspd").GetComponent<Text>();
        m_playerDebugInfo.crtv = rplayerInfoPanel.Find("crtv").GetComponent<Text>();
        m_playerDebugInfo.crtr = rplayerInfoPanel.Find("crtr").GetComponent<Text>();
        m_playerDebugInfo.weight = rplayerInfoPanel.Find("weight").GetComponent<Text>();

        m_ItemB = _transform.Find("GMPanel/Grid/Item").GetComponent<Button>();
        m_SnedB = _transform.Find("GMPanel/Sned").GetComponent<Button>();
        m_SendCommandT = _transform.Find("GMPanel/inputField").GetComponent<InputField>();
        m_GridG = _transform.Find("GMPanel/Grid").GetComponent<GridLayoutGroup>();
        m_typeGrid = _transform.Find("GMPanel/typeGrid").GetComponent<GridLayoutGroup>();
        m_GMPanel = _transform.Find("GMPanel");
        m_RenderPanel = _transform.Find("RenderPanel").gameObject;

        // These run last because they use the grids and panels looked up above; their listeners
        // are added once here, not in Init.
        gmpInit();
        RenderPanelInit();
    }
    /// <summary>
    /// Builds both grids by cloning the hidden m_ItemB template, then shows only type-1 commands
    /// and hides the whole GM panel until its toggle button is pressed.
    /// </summary>
    void gmpInit()
    {
        m_ItemB.gameObject.SetActive(false);
        for (int i = 0; i < m_GmCommand.Length; i++)
        {
            GameObject item = GameObject.Instantiate(m_ItemB.gameObject);
            item.SetActive(true);
            item.transform.SetParent(m_GridG.transform);
            item.transform.localScale = Vector3.one;
            item.transform.setLocalPosZ(0);
            // For example "攻击:3,1,100" splits into the label "攻击" and the args "3,1,100", whose
            // first field 3 becomes the node's type.
            string[] labelAndCommand = m_GmCommand[i].Split(':');
            item.transform.Find("Instructions").GetComponent<Text>().text = labelAndCommand[0];
            // Copying i gives each lambda its own index; capturing the loop variable would hand
            // every button the same final value.
            int id = i;
            item.GetComponent<Button>().onClick.AddListener(() =>
            {
                ResponseItem(id);
            }
            );
            // Only the type digit is kept here; the full args are re-read from m_GmCommand when
            // the button is clicked.
            string[] commandFields = labelAndCommand[1].Split(',');
            GmCommandList.Add(new node(StringTool.toInt(commandFields[0]), item));
        }
        for (int i = 0; i < m_GmTypeCommand.Length; i++)
        {
            GameObject item = GameObject.Instantiate(m_ItemB.gameObject);
            item.SetActive(true);
            item.transform.SetParent(m_typeGrid.transform);
            item.transform.localScale = Vector3.one;
            item.transform.setLocalPosZ(0);
            string[] labelAndType = m_GmTypeCommand[i].Split(',');
            item.transform.Find("Instructions").GetComponent<Text>().text = labelAndType[0];
            // The type comes from the part after the comma, so "属性,3" shows only commands whose
            // args start with 3.
            int id = StringTool.toInt(labelAndType[1]);
            item.GetComponent<Button>().onClick.AddListener(() =>
            {
                for (int j = 0; j < GmCommandList.Count; j++)
                {
                    GmCommandList[j].b.SetActive(id == GmCommandList[j].tyeps);
                }
            });
        }
        // Initial filter matches the first category, so the grid opens on the FSM-event commands.
        for (int j = 0; j < GmCommandList.Count; j++)
        {
            GmCommandList[j].b.SetActive(1 == GmCommandList[j].tyeps);
        }
        m_GMPanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// Render buttons are children named "1" to "5" and camera-effect buttons "1" to "3"; both
    /// panels start hidden and are toggled from the button list.
    /// </summary>
    void RenderPanelInit()
    {
        for (int k = 1; k < 6; k++)
        {
            Button btn = m_RenderPanel.transform.Find(StringTool.toString(k)).GetComponent<Button>();
            int rl = k;
            btn.AddListenerPlayAudio(() =>
            {
                // The level is inverted: button 1 sets RenderLevel 4 and button 5 sets 0.
                EffectsMgr.ins.SetRender((EffectsMgr.RenderLevel)(5 - rl));
            });
            Text txt = btn.transform.Find("Text").GetComponent<Text>();
            // The label is the resolution at k fifths of EffectsMgr's w and h, worked out once
            // here; with w 1920 and h 1080, button 3 reads "1152:648".
            txt.text = string.Format("{0}:{1}",
                (int)(EffectsMgr.ins.w * rl * 0.2f),
                (int)(EffectsMgr.ins.h * rl * 0.2f));
        }
        m_RenderPanel.SetActive(false);

        m_CamEffPanel = _transform.Find("CamEffPanel").gameObject;
        for (int k = 1; k < 4; k++)
        {
            Button btn = m_CamEffPanel.transform.Find(StringTool.toString(k)).GetComponent<Button>();
            int effl = k;
            btn.AddListenerPlayAudio(() =>
            {
                // Also inverted: button 1 sets Efflevel 3, button 3 sets 1.
                EffectsMgr.ins.SetEffects((EffectsMgr.Efflevel)(4 - effl));
            });
        }
        m_CamEffPanel.SetActive(false);
    }

    /// <summary>
    /// Each opening re-attaches the listeners and refreshes both info panels from the current room
    /// and hero.
    /// </summary>
    public override void Init()
    {
        base.Init();
        RegisterAllMessages();
        ShowMapDebugInfo(GameUtils.GetModule<LevelManager>().GetCurRoomInfo());
        ShowPlayerInfo();
    }
    public override void Uninit()
    {
        base.Uninit();
        UnregisterAllMessages();
    }

    /// <summary>
    /// Button actions for this opening; everything added here is removed in UnregisterAllMessages,
    /// which keeps a reopened panel from stacking duplicate handlers.
    /// </summary>
    private void RegisterAllMessages()
    {
        m_closeBtn.AddListenerPlayAudio(() =>
        {
            Close();
        });
        m_changeEquipBtn.AddListenerPlayAudio(() =>
        {
            SkeletonAnimation skeleton = GameUtils.Hero.GetComponent<Avatar>().skel;
            Close();
        });
        m_killAllBtn.AddListenerPlayAudio(() =>
        {
            GameManager.Instance.QuitModule<SpriteManager>();
            PlayMakerFSM fsm = PlayMakerFSM.FindFsmOnGameObject(GameUtils.Hero.gameObject, "debug");
            if (fsm != null)
            {
                fsm.Fsm.Event("DebugKillAll");
            }
        });
        m_addGoldBtn.AddListenerPlayAudio(() =>
        {
            // The item id passed is the AssetType value plus one; the currency display is
            // refreshed right after.
            GameUtils.GetModule<ItemManager>().AddItemCount((int)AssetType.COIN + 1, 10000);
            GameUtils.BattleUi.RefreshCurrency();
        });
        m_addEnergyBtn.AddListenerPlayAudio(() =>
        {
            GameUtils.GetModule<ItemManager>().AddItemCount((int)AssetType.ENEGY + 1, 10000);
            GameUtils.BattleUi.RefreshCurrency();
        });
        m_addAttackBtn.AddListenerPlayAudio(() =>
        {
            // Props index 1 is attack, matching the labels in ShowPlayerInfo, and each press adds
            // 300.
            GameUtils.HeroObj.Props[1] += 300;
            m_playerDebugInfo.atk.text = string.Format("攻击: {0}", GameUtils.HeroObj.Props[1]);
        });
        m_addHpBtn.AddListenerPlayAudio(() =>
        {
            // Sets max HP (Props index 0) to 10000 and fills current HP to it before refreshing
            // the battle HP bar.
            GameUtils.HeroObj.Props[0] = 10000;
            GameUtils.HeroObj.CurHp = (int)GameUtils.HeroObj.Props[0];
            GameUtils.BattleUi.OnRefreshHp(GameUtils.HeroObj.CurHp, GameUtils.HeroObj.Props[0]);
            m_playerDebugInfo.hp.text = string.Format("血量: {0}", GameUtils.HeroObj.Props[0]);
        });
        m_addDevillimtBtn.AddListenerPlayAudio(() =>
        {
            GameUtils.GetModule<DevilManager>().LimitCount += 1;
        });
        m_switchSceneBtn.AddListenerPlayAudio(() =>
        {
            // If the scene has no "changjing" child, Find returns null and the button does
            // nothing.
            GameObject scene = GameUtils.Scene.transform.Find("changjing")?.gameObject;

            if (scene != null)
            {
                scene.SetActive(!scene.activeSelf);
            }
        });
        m_SwitchCamEff.AddListenerPlayAudio(() =>
        {
            m_CamEffPanel.SetActive(!m_CamEffPanel.activeSelf);
        });
        m_SnedB.onClick.AddListener(ResponseSned);
        m_SendGMButtonB.onClick.AddListener(ResponseSendGMButton);
        m_RenderBtn.onClick.AddListener(() =>
        {
            m_RenderPanel.SetActive(!m_RenderPanel.activeSelf);
        });
    }
    /// <summary>
    /// Only the fixed buttons are cleared; the cloned command and category buttons and the render
    /// and effect buttons keep the listeners set in OnGetComp across openings.
    /// </summary>
    private void UnregisterAllMessages()
    {
        m_closeBtn.onClick.RemoveAllListeners();
        m_changeEquipBtn.onClick.RemoveAllListeners();
        m_killAllBtn.onClick.RemoveAllListeners();
        m_addGoldBtn.onClick.RemoveAllListeners();
        m_addEnergyBtn.onClick.RemoveAllListeners();
        m_addAttackBtn.onClick.RemoveAllListeners();
        m_addHpBtn.onClick.RemoveAllListeners();
        m_addDevillimtBtn.onClick.RemoveAllListeners();
        m_ItemB.onClick.RemoveAllListeners();
        m_SnedB.onClick.RemoveAllListeners();
        m_SendGMButtonB.onClick.RemoveAllListeners();
        m_switchSceneBtn.onClick.RemoveAllListeners();
        m_SwitchCamEff.onClick.RemoveAllListeners();
        m_RenderBtn.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Returns without touching the texts when there is no room info or its outdoor list is null,
    /// so earlier values stay on screen.
    /// </summary>
    private void ShowMapDebugInfo(RoomInfo _info)
    {
        if (_info == null || _info.RandomOutDoors == null)
            return;
        string outDoor = "出口: ";
        // Each door name is followed by "、", so two doors give "出口: A、B、"; a Final room or an
        // empty list gives "出口: 未配".
        if (_info.SelfType != RoomType.Final && _info.RandomOutDoors.Count > 0)
        {
            for (int i = 0; i < _info.RandomOutDoors.Count; i++)
            {
                outDoor = outDoor + GameUtils.GetModule<LevelManager>().GetDoorName(_info.RandomOutDoors[i]) + "、";
            }
        }
        else
        {
            outDoor = "出口: 未配";
        }

        // Final rooms blank the level, bonus and door lines; type, name, id and prefab are shown
        // for every room.
        if (_info.SelfType != RoomType.Final)
        {
            m_mapDebugInfo.levelInfo.text = GameUtils.GetModule<LevelManager>().GetCurRoomIndex();
            m_mapDebugInfo.bonusMap.text = string.Format("奖励房间：{0}", _info.HasBonus ? string.Format("{0}({1})", CSV.map.getline(_info.BonusRoomId).name, CSV.map.getline(_info.BonusRoomId).type) : "无");
            m_mapDebugInfo.inDoor.text = string.Format("入口：{0}", GameUtils.GetModule<LevelManager>().GetDoorName(_info.InDoor));
            m_mapDebugInfo.outDoor.text = outDoor;
        }
        else
        {
            m_mapDebugInfo.levelInfo.text = string.Empty;
            m_mapDebugInfo.bonusMap.text = string.Empty;
            m_mapDebugInfo.inDoor.text = string.Empty;
            m_mapDebugInfo.outDoor.text = string.Empty;
        }
        m_mapDebugInfo.mapType.text = string.Format("地图类型：{0}", CSV.map.getline(_info.Id).type);
        m_mapDebugInfo.mapName.text = string.Format("地图名称：{0}", _info.Name);
        m_mapDebugInfo.mapID.text = string.Format("地图ID：{0}", _info.Id);
        m_mapDebugInfo.mapPrefab.text = string.Format("地图预制：{0}", CSV.map.getline(_info.Id).prefab);
    }
    /// <summary>
    /// Props indices 0 to 7 are HP, attack, defence, attack speed, move speed, crit bonus, crit
    /// rate and weight, the same ids the type-3 command uses.
    /// </summary>
    private void ShowPlayerInfo()
    {
        m_playerDebugInfo.hp.text = string.Format("生命: {0}", GameUtils.HeroObj.Props[0]);
        m_playerDebugInfo.atk.text = string.Format("攻击: {0}", GameUtils.HeroObj.Props[1]);
        m_playerDebugInfo.def.text = string.Format("防御: {0}", GameUtils.HeroObj.Props[2]);
        m_playerDebugInfo.aspd.text = string.Format("攻速: {0}", GameUtils.HeroObj.Props[3]);
        m_playerDebugInfo.mspd.text = string.Format("移速: {0}", GameUtils.HeroObj.Props[4]);
        m_playerDebugInfo.crtv.text = string.Format("暴击加成: {0}", GameUtils.HeroObj.Props[5]);
        m_playerDebugInfo.crtr.text = string.Format("暴击率: {0}", GameUtils.HeroObj.Props[6]);
        m_playerDebugInfo.weight.text = string.Format("重量: {0}", GameUtils.HeroObj.Props[7]);
    }

    /// <summary>
    /// The args go through the input field, so the command is visible and can be edited and resent
    /// with the send button.
    /// </summary>
    void ResponseItem(int id)
    {
        string[] labelAndCommand = m_GmCommand[id].Split(':');
        m_SendCommandT.text = labelAndCommand[1];
        ResponseSned();
    }
    /// <summary>
    /// Each case reads fixed field positions, so the text must carry at least as many
    /// comma-separated parts as its case reads; an unknown first field does nothing.
    /// </summary>
    void ResponseSned()
    {
        string[] fields = m_SendCommandT.text.Split(',');
        switch (fields[0])
        {
            case "1":
                // "1,Player,main,WaitBeaten" sends message WaitBeaten to FSM main on the hero; any
                // other second field is taken as a tag, as in "1,yuguai,main,WaitBeaten". The two
                // helpers take their arguments in different orders.
                if (fields[1] == "Player")
                {
                    GameUtils.SendPlayerFsmEvent(fields[3], fields[2]);
                }
                else
                {
                    GameUtils.SendObjFsmEvent(fields[1], fields[2], fields[3]);
                }
                break;
            case "2"://增加道具
                GameUtils.GetModule<ItemManager>().AddItem(StringTool.toInt(fields[1]), StringTool.toInt(fields[2]));
                break;
            case "3"://属性
                // "3,0,1000" sets Props[0] to 1000; only for id 0 is current HP filled to the new
                // value and the HP bar refreshed.
                GameUtils.HeroObj.Props[StringTool.toInt(fields[1])] = StringTool.toFloat(fields[2]);
                if (StringTool.toInt(fields[1]) == 0)
                {
                    GameUtils.HeroObj.CurHp = (int)GameUtils.HeroObj.Props[0];
                    GameUtils.BattleUi.OnRefreshHp(GameUtils.HeroObj.CurHp, GameUtils.HeroObj.Props[0]);
                }
                ShowPlayerInfo();
                break;
            case "4"://游戏运行速度
                // "4,0.95" sets Time.timeScale to 0.95.
                Time.timeScale = StringTool.toFloat(fields[1]);
                break;
            case "5"://掉落道具
                // "5,51104,1" drops one of item 51104 at the hero's position.
                ItemCollect.DoDrop(new DropInfo(StringTool.toInt(fields[1]), StringTool.toInt(fields[2])), GameUtils.Hero.transform.position, true);
                break;
            case "6"://界面
                // The debug UI closes before the named UI loads, so "6,PauseUI" leaves only the
                // pause screen.
                Close();
                UIManager.Instance.LoadUI(fields[1], "ui");
                break;
            default:
                break;
        }
    }
    void ResponseSendGMButton()
    {
        m_GMPanel.gameObject.SetActive(!m_GMPanel.gameObject.activeSelf);
    }

    #region private 类
    //GM节点
    private class node
    {
        /// <summary>
        /// Command type (first args field) and the cloned button it controls.
        /// </summary>
        public int tyeps;
        public GameObject b;
        public node(int t, GameObject go)
        {
            tyeps = t;
            b = go;
        }
    }

    //角色属性信息
    private class PlayerDebugInfo
    {
        /// <summary>
        /// Text fields filled by ShowPlayerInfo; hp and atk are also rewritten by the add-HP and
        /// add-attack buttons.
        /// </summary>
        public Text hp;
        public Text atk;
        public Text def;
        public Text aspd;
        public Text mspd;
        public Text crtv;
        public Text crtr;
        public Text weight;
    }

    //地图信息
    private class MapDebugInfo
    {
        /// <summary>
        /// Text fields filled by ShowMapDebugInfo; the first four are blanked for Final rooms.
        /// </summary>
        public Text levelInfo;
        public Text bonusMap;
        public Text inDoor;
        public Text outDoor;
        public Text mapType;
        public Text mapName;
        public Text mapID;
        public Text mapPrefab;
    }
    #endregion
}
