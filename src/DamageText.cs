using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 伤害数字: a damage number shown by BattleUI.
/// </summary>
public class DamageText : MonoBehaviour
{
    public void SetValue(int value)
    {
        GetComponent<Text>().text = value.ToString();
    }
}
