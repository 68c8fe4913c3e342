/*
 * Computes the player's stats and keeps them current. CalcProps adds equipment and passive magic
 * bonuses onto a base array. RefreshProps rebuilds from the talent base, reapplies buffs and
 * equipment specials, then restores health. Also handles revival and the facing after passing a
 * door.
 */
using UnityEngine;

public partial class Player {

    private float[] CalcProps(float[] props)
    {
        //加装备属性
        var equips = GameUtils.GetModule<EquipManager>().PlayerEquips;
        foreach (var equip in equips)
        {
            foreach (var prop in equip.Value.Props)
            {
                props[(int)prop.Key] += prop.Value;
            }
        }


        //加被动属性
        for (int p = 0; p < GameUtils.GetModule<MagicManager>().Magics.Length; p++)
        {
            foreach (var prop in GameUtils.GetModule<MagicManager>().Magics[p].Props)
            {
                props[(int)prop.Key] += prop.Value;
            }
        }

        // Weight and move speed are fixed after the bonuses, overriding any bonus to them.
        props[(int)PropType.weight] = 10f;
        props[(int)PropType.mspd] = 3100f;

        return props;
    }

    public void RefreshProps(bool fullHp = true)
    {
        // Captured before Reset changes the max: at 150 of 300 hp the rate is 0.5, so a new max of
        // 400 leaves 200 hp unless fullHp.
        var rate = battleObj.CurHp / battleObj.GetProp(PropType.hp);

        float[] props = new float[GameUtils.GetModule<TalentManager>().PlayerProps.Length];
        // The bonuses CalcProps adds in place land in this copy, not in TalentManager's
        // PlayerProps array.
        System.Array.Copy(GameUtils.GetModule<TalentManager>().PlayerProps, props, GameUtils.GetModule<TalentManager>().PlayerProps.Length);
        battleObj.Reset(CalcProps(props));
        battleBuff.ReAdd(battleObj);

        GameUtils.GetModule<EquipManager>().GetEquipSpecialAttr(battleObj);
        
        if(fullHp)
        {
            rate = 1.0f;
        }

        battleObj.CurHp = (int)(battleObj.GetProp(PropType.hp) * rate);
        GameUtils.BattleUi.OnRefreshHp(battleObj.CurHp, battleObj.GetProp(PropType.hp));
    }

    private void OnPlayerRelive(float _hpPercent)
    {
        battleObj.CurHp = (int)(battleObj.GetProp(PropType.hp) * _hpPercent);
        GameUtils.BattleUi.OnRefreshHp(battleObj.CurHp, battleObj.GetProp(PropType.hp));

        var main = PlayMakerFSM.FindFsmOnGameObject(gameObject, "main");
        if (main != null)
        {
            // Sends Revive to the PlayMaker FSM named main, if the player has one.
            main.Fsm.Event("Revive");
        }
    }

    public void SetFaceDirection(DoorPos _pos)
    {
        // Left-side doors make the player face right and right-side doors make it face left; None
        // and unknown values face right.
        switch (_pos)
        {
            case DoorPos.None:
                avatar.faceDirection = FaceDirection.RIGHT;
                break;
            case DoorPos.LeftUp:
                avatar.faceDirection = FaceDirection.RIGHT;
                break;
            case DoorPos.LeftMiddle:
                avatar.faceDirection = FaceDirection.RIGHT;
                break;
            case DoorPos.LeftDown:
                avatar.faceDirection = FaceDirection.RIGHT;
                break;
            case DoorPos.RightUp:
                avatar.faceDirection = FaceDirection.LEFT;
                break;
            case DoorPos.RightMiddle:
                avatar.faceDirection = FaceDirection.LEFT;
                break;
            case DoorPos.RightDown:
                avatar.faceDirection = FaceDirection.LEFT;
                break;
            default:
                avatar.faceDirection = FaceDirection.RIGHT;
                break;
        }
    }
}
