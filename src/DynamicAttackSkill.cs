/*
 * Attack skill whose damage bonus, damage rate, cooldown and buffs are filled from the CSV.skill
 * row for its id when Initial is called.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Config/DynamicAttackSkill")]
public class DynamicAttackSkill : AttackSkill {

    public int damageAdd { get; private set; }
    public float damageRate { get; private set; }
    public AddBuffInfo[] buffs { get; private set; }
    public bool IsActive { get { return true; } }

    public void Initial()
    {
        CSV.skill.line info = CSV.skill.getline(id.ToString());
        damageAdd = info.damageAdd;
        damageRate = info.damageRate;
        cd = info.cd;
        // "-1" means no buffs. Otherwise the entries are split on '|', and each entry holds four
        // '/'-separated integers: the trigger type, two ints, and the target type. For example,
        // "1/20/3001/0".
        if (info.buffs == "-1")
            return;
        string[] strs = info.buffs.Split('|');
        if (strs.Length == 0)
            return;

        buffs = new AddBuffInfo[strs.Length];
        for (int i = 0; i < strs.Length; i++)
        {
            string[] strs1 = strs[i].Split('/');
            buffs[i] = new AddBuffInfo((AffectTriggerType)int.Parse(strs1[0]), int.Parse(strs1[1]), int.Parse(strs1[2]), (TargetType)int.Parse(strs1[3]));
        }
        
    }
}
