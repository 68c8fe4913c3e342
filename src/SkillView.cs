/*
 * Offers a newly gained skill for the hero's element-skill slots. SetData stores the skill id and
 * shows the skill. OnClickTrigger puts it into the first empty slot; if all slots are full, it
 * shows the current slot skills as buttons so the player can pick one to replace. Choosing a slot
 * stores and saves the new skill, updates the battle UI, and drops the replaced skill as an item
 * at the hero's position.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillView : PopBase
{

    public Transform newSkill;


    public Transform bodySkillView;
    public Transform bodySkillGo;

    [Header("关闭按钮相关")]
    public Vector3 basekillPosition;
    public Vector3 bodykillPosition;

    private int m_skillId;

    public override void Init()
    {
        base.Init();
        newSkill.gameObject.SetActive(true);
        bodySkillView.gameObject.SetActive(false);
        closeBtn.transform.localPosition = basekillPosition;
    }

    public override void Uninit()
    {
        base.Uninit();

        // Clears the listeners that ShowBodySkills adds, so showing the view again does not stack
        // handlers.
        for (int i = 0; i < bodySkillGo.childCount; i++)
        {
            bodySkillGo.GetChild(i).GetComponent<Button>().onClick.RemoveAllListeners();
        }
    }

    public override void SetData(object _data, System.Action _cb = null)
    {
        base.SetData(_data, _cb);
        m_skillId = (int)_data;//技能替换
        itemData = CSV.item.getline(m_skillId.ToString());

        SetSkillTrans(newSkill, m_skillId);
    }

    public void OnClickTrigger()
    {
        int[] curElementSkills = GameUtils.GetModule<SkillManager>().ElementSkills;
        // A slot holding 0 counts as empty; FindIndex gives -1 when there is none.
        int emptySlot = System.Array.FindIndex(curElementSkills, u => u == 0);
        if (emptySlot != -1)
        {
            OnSelectSkill(emptySlot, m_skillId);
        }
        else
        {
            ShowBodySkills();
        }
    }

    void ShowBodySkills()
    {
        int[] curElementSkills = GameUtils.GetModule<SkillManager>().ElementSkills;
        closeBtn.transform.localPosition = bodykillPosition;
        bodySkillView.gameObject.SetActive(true);
        newSkill.gameObject.SetActive(false);
        for (int i = 0; i < curElementSkills.Length; i++)
        {
            // Assumes bodySkillGo has at least one child per slot.
            Transform trans = bodySkillGo.GetChild(i);

            SetSkillTrans(trans, curElementSkills[i]);

            // Copied on each iteration so each button's closure keeps its own slot.
            int index = i;
            trans.GetComponent<Button>().AddListenerPlayAudio(delegate
            {
                OnSelectSkill(index, m_skillId);
            });
        }
    }

    void OnSelectSkill(int slot, int _itemId)
    {
        OnPickup();

        // Read before it is overwritten, so the replaced skill can be dropped afterwards; 0 means
        // the slot was empty and nothing drops.
        int oldSkillId = GameUtils.GetModule<SkillManager>().ElementSkills[slot];
        GameUtils.GetModule<SkillManager>().SetElementSkill(slot, _itemId);
        GameUtils.GetModule<SkillManager>().SaveUsingElementSkills();
        // Slot numbers are shifted by the battle UI's offset for element skills.
        GameUtils.BattleUi.ResetSkill(slot + GameUtils.BattleUi.GetElementSkillOffset(), _itemId, true);
        if (oldSkillId != 0)
        {
            ItemCollect.DoDrop(new DropInfo(oldSkillId, 1), GameUtils.Hero.transform.position, true);
        }
    }

    void SetSkillTrans(Transform trans, int id)
    {
        var skill = CSV.skill.getline(id.ToString());
        trans.Find("IconBg/Icon").GetComponent<Image>().sprite = IconManager.GetSpriteByAtlas(GlobalConfig.Atlas_Icon_Skill, skill.id.ToString());
        trans.Find("IconBg/Icon").GetComponent<Image>().SetNativeSize();
        trans.Find("ElementIcon").GetComponent<AlterableImage>().Index = skill.type;
        trans.Find("NameTxt").GetComponent<Text>().text = skill.name;
        trans.Find("CdTxt").GetComponent<Text>().text = "冷却时间: " + skill.cd + "s";
        trans.Find("DescTxt").GetComponent<Text>().text = skill.desc;
    }

}
