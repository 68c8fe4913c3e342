using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class CombatTests : World
{
    readonly ITestOutputHelper output;
    public CombatTests(ITestOutputHelper o) { output = o; }

    // Counts the "beaten" events a fighter's beaten FSM receives in its "hits" variable.
    class Count : FsmStateAction
    {
        public override void OnEnter() { Fsm.GetFsmInt("hits").Value++; Finish(); }
    }

    static int Hits(Role role) { return role.m_beatenfsm.Fsm.GetFsmInt("hits").Value; }
    static DamageArgs LastHit(Role role) { return role.m_beatenfsm.Fsm.GetFsmObject("damageArgs").Value as DamageArgs; }

    // A fighter as a room holds one: Role with its Avatar, BattleObject and a "beaten" FSM.
    static Role Fighter(string name, float hp, float atk = 0, float def = 0)
    {
        var go = new GameObject(name);
        var beaten = go.AddComponent<PlayMakerFSM>();
        beaten.FsmName = "beaten";
        beaten.Fsm.Variables.AddVariable(new FsmObject("damageArgs"));
        beaten.Fsm.Variables.AddVariable(new FsmObject("attackObject"));
        beaten.Fsm.Variables.AddVariable(new FsmInt("hits"));
        beaten.Fsm.AddState("Idle");
        beaten.Fsm.AddState("Hit", new Count());
        beaten.Fsm.AddGlobalTransition("beaten", "Hit");
        var role = go.AddComponent<Role>();
        role.avatar = go.AddComponent<Avatar>();
        role.boneAttachments = new Role.BoneAttachment[0];
        var props = new float[GameUtils.GetEnumCount<PropType>()];
        props[(int)PropType.hp] = hp;
        props[(int)PropType.atk] = atk;
        props[(int)PropType.def] = def;
        role.Init(props);
        return role;
    }

    // The hero of the trap tests: a Player-tagged fighter whose feet box stands on the feet layer.
    static Role Hero(float hp)
    {
        var hero = Fighter("Hero", hp);
        hero.tag = TagMgr.Player;
        var feet = new GameObject("Feet");
        feet.layer = LayersMgr.RoleFeetLayer;
        feet.transform.SetParent(hero.transform, false);
        feet.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        return hero;
    }

    static T Trap<T>(string name, float x, string colliderChild = null) where T : Component
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, 0, 0);
        var holder = go;
        if (colliderChild != null)
        {
            holder = new GameObject(colliderChild);
            holder.transform.SetParent(go.transform, false);
        }
        holder.AddComponent<BoxCollider2D>().isTrigger = true;
        return go.AddComponent<T>();
    }

    [Fact]
    public void SpikesCaltropsAndMudActOnTheHeroStandingOnThem()
    {
        StartGame(frames: 70); // past the first damageLoopTime of the game, before which spikes never hit
        var hero = Hero(100);
        hero.battleObj.AddProp(PropType.mspd, 1000);
        var spikes = Trap<TrapStab>("Spikes", 0);
        spikes.warningTime = 0.5f;
        spikes.holdTime = 1.5f;
        spikes.damageLoopTime = 2; // one hit per open spell
        var caltrops = Trap<TrapTIEJILI>("Caltrops", 5, "SpriteRenderer");
        var mud = Trap<TrapQuagmire>("Mud", 10);
        Engine.RunFrames(1);

        // Spikes: a warning first, then open spikes hurt at once; still standing there when they
        // close, the hero sets them off again.
        hero.transform.position = Vector3.zero;
        Engine.RunFrames(12);
        Assert.Equal(100, hero.battleObj.CurHp);
        Engine.RunFrames(10);
        Assert.Equal(90, hero.battleObj.CurHp);
        Assert.Equal(10, LastHit(hero).damage);
        Engine.RunFrames(60);
        Assert.Equal(80, hero.battleObj.CurHp);
        Assert.Equal(2, Hits(hero));

        // Caltrops hurt and are gone; a trap-immune hero is not hurt.
        hero.transform.position = new Vector3(5, 0, 0);
        Engine.RunFrames(2);
        Assert.Equal(75, hero.battleObj.CurHp);
        Assert.True(caltrops == null);
        hero.battleObj.trapImmune = true;
        Trap<TrapTIEJILI>("Caltrops2", 5, "SpriteRenderer");
        Engine.RunFrames(2);
        Assert.Equal(75, hero.battleObj.CurHp);

        // Mud slows the hero by 40% while standing in it.
        hero.transform.position = new Vector3(10, 0, 0);
        Engine.RunFrames(2);
        Assert.Equal(600, hero.battleObj.GetProp(PropType.mspd), 3);
        hero.transform.position = new Vector3(20, 0, 0);
        Engine.RunFrames(2);
        Assert.Equal(1000, hero.battleObj.GetProp(PropType.mspd), 3);
    }

    [Fact]
    public void RollingStoneHurtsWhatItRollsOverAndGoesAtTheEnd()
    {
        StartGame();
        var hero = Hero(100);
        var stone = Trap<TrapRollingStone>("Stone", -3);
        new GameObject("SpriteRenderer").transform.SetParent(stone.transform, false);
        stone.holdTime = 2; // 3 units a second: rolls from -3 to 3, over the hero at 0
        Engine.RunFrames(70);
        Assert.Equal(90, hero.battleObj.CurHp);
        Assert.Equal(1, Hits(hero));
        Assert.True(stone == null);
    }

    static System.Collections.Generic.IEnumerable<string> LogLines() { yield break; }
}
