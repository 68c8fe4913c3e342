/*
 * Skill configuration asset created from the editor menu. It holds per-skill timing, animation and
 * effect argument arrays, and looks up its type from the CSV.skill table by id.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Config/AttackSkill")]
public class AttackSkill : ScriptableObject {

    public int id;
    public float cd;
    public string name;
    public int priority;
    public string aniName;
    public SkillSign sign;
    public AttackArgs[] attacks;
    public BreakArgs[] breaks;
    public ReleaseArgs[] releases;
    public HitBreakArgs hitBreak;
    public AudioArgs[] audios;
    public HpArgs[] hpArgs;
    public TrackPlayerArgs track;
    public BlurArgs blur;
    public FlashArgs flash;
    public EndureArgs[] endure;
    public MoveArgs[] move;
    public int type
    {
        get
        {
            // Returns SkillType.none when the id's string form is not a key of the table, so
            // getline is only called for ids that exist there.
            if (CSV.skill.Instance().Datadic.ContainsKey(id.ToString()))
            {
                return CSV.skill.getline(id.ToString()).type;
            }
            else
                return SkillType.none;
        }

    }

    public GameObject target { get; set; } //为论坛专家的技能指定目标

    public GameObject hitEffect;

    public int hpReducePercent;
    public int buff;
}
