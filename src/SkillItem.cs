/*
 * Pairs an icon with skill data that is assigned at runtime only.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillItem : MonoBehaviour
{
    public Image icon;
    [System.NonSerialized]
    public DynamicAttackSkill data;
}
