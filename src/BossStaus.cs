/*
 * Shows one boss's name, icon and HP bar. ShowBossUi resets the bar to full, then follows the
 * monster's CurHp through a subscription that lasts as long as the monster's GameObject, and hides
 * the bar once HP reaches 0.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UniRx;
public class BossStaus : MonoBehaviour
{

    private GameObject BossHpBarP;
    public Slider BossHpBar;
    public Text BossName;
    public Image BossIcon;


    private void Awake()
    {
        // Holds this bar's own GameObject, so ShowBossUi and the HP subscription toggle the whole
        // bar.
        BossHpBarP = this.gameObject;
    }

    public void ShowBossUi(Monster monster)
    {
        BossHpBarP.gameObject.SetActive(true);
        BossHpBar.value = 1;
        BossName.text = monster.monsterData.monster;
        // An empty icon field leaves the previous sprite in place.
        if (GameUtils.CsvFieldNotEmpty(monster.monsterData.Icon))
            BossIcon.sprite =  IconManager.GetSpriteByAtlas(GlobalConfig.Atlas_Icon_Boss,monster.monsterData.Icon);
        monster.battleObj.ObserveEveryValueChanged(s => s.CurHp).Subscribe(hp =>
        {
            BossHpBar.value = hp / monster.battleObj.GetProp(PropType.hp);
            if (hp<=0)
            {
                BossHpBarP.gameObject.SetActive(false);
            }
        }).AddTo(monster.gameObject);
    }
}
