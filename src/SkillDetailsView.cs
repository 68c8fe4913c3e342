/*
 * Shows the weapon's normal attack skill and the element skills. Each one is held in a SkillItem
 * that caches its children and switches between a filled "Yes" panel and an empty "No" panel. The
 * items are built once in Awake and refilled on every enable. The exchange button swaps the first
 * two element skill ids, saves the new order, updates battle UI slots 2 and 3, and refreshes the
 * items.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SkillDetailsView : MonoBehaviour
{
    private class SkillItem
    {
        private Transform m_self;
        private Transform Yes;
        private Transform No;
        private Text m_nameTxt;
        private Text m_cdTxt;
        private Text m_descTxt;
        private Image m_icon;
        
        private SkillData m_data;
        

        /// <summary>
        /// The paths "Yes/Name", "Yes/Type", "Yes/Desc" and "Yes/IconBg/Icon" must exist under
        /// trans. The cooldown text is written into the Type label.
        /// </summary>
        public SkillItem(Transform trans)
        {
            m_self = trans;
            Yes = trans.Find("Yes");
            No = trans.Find("No");
            m_nameTxt = trans.Find("Yes/Name").GetComponent<Text>();
            m_cdTxt = trans.Find("Yes/Type").GetComponent<Text>();
            m_descTxt = trans.Find("Yes/Desc").GetComponent<Text>();
            m_icon = trans.Find("Yes/IconBg/Icon").GetComponent<Image>();
        }

        public void Reset(int id)
        {
            m_data = GameUtils.GetModule<SkillManager>().GetSkillData(id);

            // When GetSkillData returns null, the No panel is shown and the texts and icon are
            // cleared.
            if (m_data==null)
            {
                Yes.gameObject.SetActive(false);
                No.gameObject.SetActive(true);
                m_nameTxt.text = "无技能";
                m_descTxt.text = string.Empty;
                m_cdTxt.text = string.Empty;
                m_icon.sprite = null;
                m_icon.SetNativeSize();
            }
            else
            {
                Yes.gameObject.SetActive(true);
                No.gameObject.SetActive(false);
                m_nameTxt.text = m_data.Data.name;
                m_descTxt.text = m_data.Data.desc;
                // A cd of 5 shows as "冷却时间: 5S".
                m_cdTxt.text = "冷却时间: " + m_data.Data.cd + "S";
                // The icon sprite is looked up in the skill atlas by skill id.
                m_icon.sprite = IconManager.GetSpriteByAtlas(GlobalConfig.Atlas_Icon_Skill, m_data.Id);
                m_icon.SetNativeSize();
            }
        }
    }
    
    [SerializeField]
    private Button changeSkillBtn;
    [SerializeField]
    private Transform normalSkill;

    [SerializeField]
    private Transform[] elementSkills;
    
    private SkillItem normalItem;
    private SkillItem[] elementItems;

    private void Awake()
    {
        normalItem = new SkillItem(normalSkill);
        elementItems = new SkillItem[elementSkills.Length];
        for (int i = 0; i < elementSkills.Length; i++)
        {
            elementItems[i] = new SkillItem(elementSkills[i]);
        }
        
        changeSkillBtn.AddListenerPlayAudio(OnClickExchangeBtn);
    }

    private void OnEnable()
    {
        EquipData weapon = GameUtils.GetModule<EquipManager>().PlayerEquips[EquipType.Weapon];
        normalItem.Reset(weapon.Data.skill_attack);
        int[] skills = GameUtils.GetModule<SkillManager>().ElementSkills;
        // Indexes elementItems by the skills array, so that array must not be longer than
        // elementSkills.
        for (int i = 0; i < skills.Length; i++)
        {
            elementItems[i].Reset(skills[i]);
        }
    }

 

    void OnClickExchangeBtn()
    {
        int[] eleSkillIds = GameUtils.GetModule<SkillManager>().ElementSkills;
        // Needs at least two element skills. Ids 0 and 1 are exchanged in the array ElementSkills
        // returned, and this same array is then used for the UI updates below.
        CustomExtends.ExChange(ref eleSkillIds[0], ref eleSkillIds[1]);
        GameUtils.GetModule<SkillManager>().SaveUsingElementSkills();
        Singleton<UIManager>.Instance.GetUI<BattleUI>((BattleUI ui) =>{
            // Battle UI slots 2 and 3 correspond to element skills 0 and 1.
            ui.ResetSkill(2, eleSkillIds[0], false);
            ui.ResetSkill(3, eleSkillIds[1], false);
        });
        for (int i = 0; i < eleSkillIds.Length; i++)
        {
            elementItems[i].Reset(eleSkillIds[i]);
        }
    }
  
}
