/*
 * Builds a monster from its CSV row. SelfInit reads the row, turns its immunity list into flags
 * and its stats into a props array, then calls Init, which wires them into the battle object, the
 * health bar and the hit boxes. Destruction and pool despawn both raise onDead and count a kill.
 */
using PathologicalGames;
using UniRx;
using UnityEngine;

public class Monster : Role
{
    #region 属性
    public string monsterName;

    public string appearEffectAniName;

    [System.NonSerialized]
    public int dropId;

    [System.NonSerialized]
    public BuffSignType immueSign;

    public int monsterType;

    public CSV.monster.line monsterData;

    public event System.Action<Monster> onDead;
    #endregion

    public override void Init(float[] props)
    {
        base.Init(props);

        //初始化免疫
        battleObj.immueSign = immueSign;

        // ObserveEveryValueChanged checks CurHp each frame and scales the bar to current over max,
        // e.g. 50 of 200 hp gives 0.25; AddTo ends the subscription with the GameObject.
        battleObj.ObserveEveryValueChanged(b => b.CurHp)
            .Subscribe(hp => {
                if (hpBar != null)
                {
                    hpBar.transform.setScaleX(hp / battleObj.GetProp(PropType.hp));
                }
            })
            .AddTo(gameObject);

        avatar.SetHitBoxLayer(LayersMgr.HitLayer, TagMgr.Monsters);

        if (avatar.attackBox != null)
        {
            avatar.attackBox.tag = TagMgr.Monsters;
        }
    }

    public void SelfInit(int id)
    {
        monsterData = CSV.monster.getline(id.ToString());

        dropId = monsterData.dropId;
        monsterType = monsterData.type;

        if(GameUtils.CsvFieldNotEmpty(monsterData.immue_sign))
        {
            string[] signs = monsterData.immue_sign.Split('|');

            for (int i = 0; i < signs.Length; i++)
            {
                // Each listed number is a bit position: "1|3" sets 1<<1 | 1<<3, which is 10. The
                // flags are built before Init, which copies them to battleObj.
                immueSign |= (BuffSignType)(1 << int.Parse(signs[i]));
            }
        }

        float[] monsterProps = new float[GameUtils.GetEnumCount<PropType>()];
        UpdateProps(monsterProps, monsterData);

        Init(monsterProps);

        battleObj.level = monsterData.level;

        if (monsterType == (int)MonsterType.Princes_3)
        {
            hpBar.gameObject.SetActive(false);
            GameUtils.BattleUi.ShowBossUi(this);
        }
    }

    private void UpdateProps(float[] props, CSV.monster.line data)
    {
        props[(int)PropType.hp] = data.hp;
        props[(int)PropType.atk] = data.atk;
        props[(int)PropType.def] = data.def;
        // Speeds are scaled by 1000 and truncated, so 1.25 becomes 1250.
        props[(int)PropType.aspd] = (int)(data.aspd * 1000);
        props[(int)PropType.mspd] = (int)(data.mspd * 1000);
        props[(int)PropType.weight] = data.weight;
    }

    private void ClearData()
    {
        if (onDead != null)
            onDead(this);

        // onDead is raised even during teardown; the kill counts only while the game manager and
        // battle UI still exist.
        if (GameManager.Instance == null || GameUtils.BattleUi == null) return;

        Player.current.gamingDataMgr.stasticsData.KillCount++;
    }

    private void OnDestroy()
    {
        ClearData();
    }

    public void OnDespawned()
    {
        ClearData();
    }
}
