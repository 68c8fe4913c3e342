/*
 * Skill screen that lists the displayed active skills, shows the selected one's details, and lets
 * the player submit material toward unlocking it. Init registers the close and submit handlers and
 * turns newly saved skill blueprints into submissions with a summary popup. It then fills the cell
 * list from child 1 onward and selects a cell. The selected cell is kept in _currCell, which
 * OnSubmit works on. Uninit removes the handlers and hides every child of the content, so the next
 * Init shows only the cells it fills.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using UniRx;

public class SkillUI : UIBase {
    [Header("技能详情")]
    [SerializeField]
    private Text m_nameTxt;
    [SerializeField]
    private Text m_cdTxt;
    [SerializeField]
    private Text m_elementTypeTxt;
    [SerializeField]
    private Text m_descTxt;
    [SerializeField]
    private AlterableImage m_Icon;
    [Header("提交材料")]
    [SerializeField]
    private Text m_submitNumTxt;
    [SerializeField]
    private Image m_materialIcon;
    [SerializeField]
    private PressKeeper m_submitBtn;

    [SerializeField]
    private Text m_activedTxt;
    [Header("进度条")]
    [SerializeField]
    private GameObject m_progressBg;
    [SerializeField]
    private Image m_materialIcon1;
    [SerializeField]
    private Text m_progressTxt;
    [SerializeField]
    private Image m_progress;
    [Header("所有技能视图")]
    [SerializeField]
    private ScrollRect m_SkillView;
    [SerializeField]
    private SkillCell m_cell;
    [SerializeField]
    private Transform m_select;
    [Header("其他")]
    [SerializeField]
    private Button m_closeBtn;

    SkillCell _currCell;
    private int m_needNum;
    private int m_submittedNum;
    private int m_curSelectIndex;
    private List<SkillData> m_ChangedDatas;

    public override void Init() {
        base.Init();

        RegisterAllMessages();
        SubmitBlueprints();
        RefreshSkills();
    }

    public override void Uninit() {
        base.Uninit();
        UnregisterAllMessages();
        for (int i = 0; i < m_SkillView.content.childCount; i++) {
            m_SkillView.content.GetChild(i).gameObject.SetActive(false);
        }
    }

    private void SubmitBlueprints() {
        // Each new blueprint that a skill still needs is submitted to that skill. The saved
        // new-blueprint list is then cleared, including entries that were not needed.
        var blueprints = Singleton<SaveManager>.Instance.GetNewBluePrint(ItemType.SkillBluePrint);
        if (blueprints.Count > 0) {
            var blueprintTexts = new List<string>();
            foreach (var item in blueprints) {
                if (GameUtils.GetModule<SkillManager>().NeedBlueprint(item)) {
                    var skillId = GameUtils.GetModule<SkillManager>().GetSkillByBlueprint(item);
                    GameUtils.GetModule<SkillManager>().SubmitBlueprint(skillId);
                    var Sd = CSV.skill.getline(skillId);
                    blueprintTexts.Add($"【技能】<color=#ffc600>{Sd.name}</color>图纸");
                }
            }
            // The summary popup opens whenever there were new blueprints, even if none was needed
            // and its list is empty.
            Singleton<UIManager>.Instance.LoadUI<SubmitUI>(GlobalConfig.SubmitUI, (ui) => {
                ui.SetData(new UniRx.Tuple<string, List<string>>("成功提交技能图纸", blueprintTexts));
            });
            Singleton<SaveManager>.Instance.DeleteNewBluePrints(ItemType.SkillBluePrint);
        }
    }

    private void RegisterAllMessages() {
        UnityExtend.AddListenerPlayAudio(m_closeBtn, () =>{
            Close(20);
        });
        // Uninit subtracts this same handler, so Init and Uninit must stay paired or each press
        // would submit more than once.
        m_submitBtn.onPressed += OnSubmit;
    }

    private void UnregisterAllMessages() {
        // RemoveAllListeners also drops any other click handlers on the close button.
        m_closeBtn.onClick.RemoveAllListeners();
        m_submitBtn.onPressed -= OnSubmit;
    }

    private void RefreshSkills() {
        var datas = GameUtils.GetModule<SkillManager>().GetAllActivedSkills();
        // Null means no active skills, so no cells are built and no cell is selected.
        if (datas == null) {
            Debug.Log("没有激活的技能");
            return;
        }
        // One cell per skill plus child 0, which filling skips. For example, 5 skills with 3
        // children gives 5-3+1=3 new cells, making 6.
        var left = datas.Length - m_SkillView.content.childCount + 1;
        if (left > 0) {
            for (int i = 0; i < left; i++) {
                Instantiate(m_cell, m_SkillView.content);
            }
        }

        // Starts at 1 so child 0 is skipped; skills with display 0 get no cell and do not advance
        // no.
        var no = 1;
        foreach(var data in datas) {
            if (data.Data.display == 0) continue;
            var item = m_SkillView.content.GetChild(no++).GetComponent<SkillCell>();
            item.gameObject.SetActive(true);
            item.Init(data, OnClickCell);
            // A material id of 0 means the skill needs no material, so it is marked unlocked when
            // first listed.
            if (!item.Data.Unlocked && item.Data.Material.Id == 0) {
                item.Data.Unlocked = true;
            }
        }

        // GetComponentInChildren returns the first active SkillCell under content and passes over
        // hidden cells.
        OnClickCell(m_SkillView.content.GetComponentInChildren<SkillCell>());
    }

    private void OnClickCell(SkillCell cell) {
        _currCell = cell;
        m_select.localPosition = Vector3.zero;
        // worldPositionStays false keeps the zero local position set just before, so the marker
        // sits at the cell's origin.
        m_select.SetParent(cell.transform, false);
        m_nameTxt.text = cell.Data.Data.name;
        m_Icon.Index = cell.Data.Data.type;
        m_descTxt.text = cell.Data.Data.desc;
        m_cdTxt.text = "冷却时间: " + cell.Data.Data.cd + "S";
        m_elementTypeTxt.text = "元素属性: " + ElementTypeInfo.GetName((ElementType)cell.Data.Data.type);

        // The material controls show only for a locked skill that needs material, and its icons
        // and progress are filled only in that case.
        var isNotEmpty = cell.Data.Material.Id != 0;
        var need = isNotEmpty && !cell.Data.Unlocked;
        if (need) {
            m_materialIcon.sprite = IconManager.GetItemSpriteById(cell.Data.Material.Id);
            m_materialIcon1.sprite = m_materialIcon.sprite;
            m_materialIcon.SetNativeSize();
            m_materialIcon1.SetNativeSize();
            m_progressTxt.text = string.Format("{0}/{1}", cell.Data.Progress, cell.Data.Material.TotalNum);
            // For example, progress 4 of 10 shows 4/10 and a fill of 0.4.
            m_progress.fillAmount = (float)cell.Data.Progress / cell.Data.Material.TotalNum;
        }
        m_materialIcon.gameObject.SetActive(need);
        m_progressBg.SetActive(need);
        m_submitBtn.gameObject.SetActive(need);
        m_activedTxt.gameObject.SetActive(cell.Data.Unlocked);
    }

    private void OnSubmit() {
        var e = GameUtils.GetModule<ItemManager>().GetItemEntity(_currCell.Data.Material.Id);
        // Submitting needs at least SubNum of the material in inventory, and each press takes
        // exactly SubNum.
        if (e != null && e.Count >= _currCell.Data.Material.SubNum) {
            _currCell.Data.Progress += _currCell.Data.Material.SubNum;
            e.Count -= _currCell.Data.Material.SubNum;
            // Progress is capped at TotalNum. For example, with a total of 10, SubNum 3 and
            // progress 9, the value becomes 12 and then 10.
            if (_currCell.Data.Progress >= _currCell.Data.Material.TotalNum) {
                _currCell.Data.Progress = _currCell.Data.Material.TotalNum;
                // On reaching the total, the skill is unlocked, its controls give way to the
                // active label, and an item with the skill's id is dropped at the hero's position.
                _currCell.Data.Unlocked = true;
                m_activedTxt.gameObject.SetActive(true);
                m_submitBtn.gameObject.SetActive(false);
                m_progressBg.SetActive(false);
                //直接掉落
                ItemCollect.DoDrop(new DropInfo(int.Parse(_currCell.Data.Id), 1), GameUtils.Hero.transform.position, true);
            }
            m_progressTxt.text = string.Format("{0}/{1}", _currCell.Data.Progress, _currCell.Data.Material.TotalNum);
            m_progress.fillAmount = (float)_currCell.Data.Progress / _currCell.Data.Material.TotalNum;
            // The skill data is saved after every successful submission.
            _currCell.Data.Save();
        }
        else {
            GameUtils.ShowTips("材料不足,不能提交哦.");
            m_submitBtn.DisablePress();
        }
    }
}
