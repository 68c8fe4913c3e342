using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

public class CombatTests : World
{
    // Counts the "beaten" events a fighter's beaten FSM receives in its "hits" variable.
    class Count : FsmStateAction
    {
        public override void OnEnter() { Fsm.GetFsmInt("hits").Value++; Finish(); }
    }

    static Fsm Beaten(Role role) { return PlayMakerFSM.FindFsmOnGameObject(role.gameObject, "beaten").Fsm; }
    static int Hits(Role role) { return Beaten(role).GetFsmInt("hits").Value; }
    static DamageArgs LastHit(Role role) { return Beaten(role).GetFsmObject("damageArgs").Value as DamageArgs; }

    // The "beaten" FSM (its graph is engine content): here it only counts the hits.
    static void AddBeaten(GameObject go)
    {
        var beaten = go.AddComponent<PlayMakerFSM>();
        beaten.FsmName = "beaten";
        beaten.Fsm.Variables.AddVariable(new FsmObject("damageArgs"));
        beaten.Fsm.Variables.AddVariable(new FsmObject("attackObject"));
        beaten.Fsm.Variables.AddVariable(new FsmInt("hits"));
        beaten.Fsm.AddState("Idle");
        beaten.Fsm.AddState("Hit", new Count());
        beaten.Fsm.AddGlobalTransition("beaten", "Hit");
    }

    // What a room's fighter holds: a body box, a skeleton under its Avatar, its Role and the
    // "beaten" FSM its hits go to.
    static T Body<T>(string name, float x) where T : Role
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, 0, 0);
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 1);
        AddBeaten(go);
        new GameObject("Skeleton").AddComponent<Spine.Unity.SkeletonAnimation>().transform.SetParent(go.transform, false);
        var role = go.AddComponent<T>();
        role.avatar = go.AddComponent<Avatar>();
        role.boneAttachments = new Role.BoneAttachment[0];
        return role;
    }

    static Role Fighter(string name, float hp)
    {
        var role = Body<Role>(name, 0);
        var props = new float[GameUtils.GetEnumCount<PropType>()];
        props[(int)PropType.hp] = hp;
        role.Init(props);
        return role;
    }

    // A slime (monster 1001) on the hit layer, as the room's spawner makes it.
    static Monster Slime(float x)
    {
        var slime = Body<Monster>("Slime", x);
        slime.gameObject.layer = LayersMgr.HitLayer;
        slime.tag = TagMgr.Monsters;
        slime.SelfInit(1001);
        return slime;
    }

    // Gives the object an "attack" FSM whose Attack state runs the action (entered on "attack").
    static PlayMakerFSM AttackFsm(GameObject go, FsmStateAction action)
    {
        var fsm = go.AddComponent<PlayMakerFSM>();
        fsm.FsmName = "attack";
        fsm.Fsm.AddState("Idle");
        fsm.Fsm.AddState("Attack", action);
        fsm.Fsm.AddGlobalTransition("attack", "Attack");
        return fsm;
    }

    static AttackSkill Skill(int id)
    {
        var skill = ScriptableObject.CreateInstance<AttackSkill>();
        skill.id = id;
        skill.attacks = new[] { new AttackArgs() };
        return skill;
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

    // The hero's swing: its attack box (Avatar/AttackBox) runs AttackTrigger2dEvent against
    // monsters' hit boxes; the box is on only while swinging.
    static PlayMakerFSM HeroAttack()
    {
        var box = GameUtils.Hero.avatar.attackBox;
        box.enabled = false;
        var fsm = AttackFsm(box.gameObject, new HutongGames.PlayMaker.Actions.AttackTrigger2dEvent
        {
            gameObject = new FsmOwnerDefault(),
            collideTags = new FsmString[] { TagMgr.Monsters },
            collideLayers = new FsmInt[] { LayersMgr.HitLayer },
            faceDirection = new FsmEnum { Value = FaceDirection.RIGHT },
            battleObj = new FsmObject(),
            findFsmName = "beaten",
            skill = Skill(10001),
        });
        Engine.RunFrames(1);
        fsm.SendEvent("attack");
        return fsm;
    }

    static void Swing()
    {
        GameUtils.Hero.avatar.attackBox.enabled = true;
        Engine.RunFrames(1);
        GameUtils.Hero.avatar.attackBox.enabled = false;
        Engine.RunFrames(1);
    }

    [Fact]
    public void HeroSwingHitsAMonsterThroughDefenceCritAndLifeSteal()
    {
        StartGame();
        var hero = GameUtils.Hero.battleObj;
        float atk = hero.GetProp(PropType.atk);
        HeroAttack();
        var slime = Slime(1);
        slime.battleObj.AddProp(PropType.hp, 970);
        slime.battleObj.AddProp(PropType.def, 100);
        slime.battleObj.level = 10;

        // Def 100 at level 10 lets 1 - 10000 / 21000 * 0.8 = 62% of the attack through, plus up to 10%.
        Swing();
        int first = 1000 - slime.battleObj.CurHp;
        Assert.InRange(first, (int)(atk * 0.619f), (int)(atk * 0.62f * 1.1f));
        Assert.Equal(first, LastHit(slime).damage);
        Assert.False(LastHit(slime).crit);
        Assert.Same(hero, Beaten(slime).GetFsmObject("attackObject").Value);
        Assert.Equal(first, GameUtils.Hero.gamingDataMgr.stasticsData.AttackTotal);

        // A sure crit multiplies by 1 + crtv; life-steal 0.2 heals a fifth of the damage.
        hero.AddProp(PropType.crtr, 1);
        hero.AddProp(PropType.suck, 0.2f);
        float crit = 1 + hero.GetProp(PropType.crtv);
        hero.CurHp = 1;
        Swing();
        int second = 1000 - first - slime.battleObj.CurHp;
        Assert.InRange(second, (int)(atk * 0.619f * crit), (int)(atk * 0.62f * 1.1f * crit));
        Assert.True(LastHit(slime).crit);
        Assert.InRange(hero.CurHp, 1 + second / 5 - 1, 1 + second / 5 + 1);
        Assert.Equal(2, Hits(slime));

        // The killing blow stops hp at 0 and the slime dies.
        slime.battleObj.CurHp = 3;
        Swing();
        Assert.Equal(0, slime.battleObj.CurHp);
        Assert.True(slime.IsDeath);
    }

    // A monster's attack box (child of the slime, on the attack layer) checks once per "attack"
    // with OverlapColliderEvent for the hero's hit box.
    static PlayMakerFSM SlimeAttack(Monster slime)
    {
        var box = new GameObject("AttackBox");
        box.layer = LayersMgr.AttackLayer;
        box.transform.SetParent(slime.transform, false);
        var col = box.AddComponent<BoxCollider2D>();
        col.isTrigger = true;
        col.offset = new Vector2(0.5f, 0.5f);
        var fsm = AttackFsm(box, new HutongGames.PlayMaker.Actions.OverlapColliderEvent
        {
            gameObject = new FsmOwnerDefault(),
            collideTags = new FsmString[] { TagMgr.Player },
            collideLayers = new FsmInt[] { LayersMgr.HitLayer },
            faceDirection = new FsmEnum { Value = FaceDirection.RIGHT },
            checkingTime = new FsmFloat(),
            findFsmName = "beaten",
            battleObj = new FsmObject(),
            skill = Skill(2001),
        });
        Engine.RunFrames(1);
        return fsm;
    }

    [Fact]
    public void MonsterHitsTheHeroUnlessTheHeroBlocksFacingIt()
    {
        StartGame();
        var hero = GameUtils.Hero;
        AddBeaten(hero.gameObject);
        var slime = Slime(-1);
        slime.avatar.faceDirection = FaceDirection.RIGHT;
        var attack = SlimeAttack(slime);
        int hp = hero.battleObj.CurHp;

        attack.SendEvent("attack");
        int damage = hp - hero.battleObj.CurHp;
        Assert.True(damage > 0);
        Assert.Equal(damage, LastHit(hero).damage);
        Assert.Equal(damage, hero.gamingDataMgr.stasticsData.HitTotal);
        Assert.Same(slime.battleObj, Beaten(hero).GetFsmObject("attackObject").Value);

        // Blocking, facing the slime (left): the hit is taken on the block, no damage.
        hero.battleObj.canBlock = true;
        hero.avatar.faceDirection = FaceDirection.LEFT;
        attack.SendEvent("attack");
        Assert.Equal(hp - damage, hero.battleObj.CurHp);
        Assert.Equal(0, LastHit(hero).damage);
        // Turned away, the block does not help.
        hero.avatar.faceDirection = FaceDirection.RIGHT;
        attack.SendEvent("attack");
        Assert.True(hero.battleObj.CurHp < hp - damage);
        Assert.Equal(3, Hits(hero));
    }

    [Fact]
    public void EquipmentTriggersFireOnTheHerosHitsAndOnHitsTaken()
    {
        StartGame();
        var hero = GameUtils.Hero;
        AddBeaten(hero.gameObject);
        HeroAttack();
        var slime = Slime(1);
        slime.battleObj.AddProp(PropType.hp, 5000);
        var equips = GameUtils.GetModule<EquipManager>();

        // The devil sword's Venom Edge: a basic attack poisons the target 30% of the time.
        equips.ChangeSingleEquip(new EquipData("51106"), false); // no room to drop the old one in
        for (int i = 0; i < 60 && !slime.battleObj.HasSign(BuffSignType.Poison); i++)
            Swing();
        Assert.True(slime.battleObj.HasSign(BuffSignType.Poison));

        // The potential armor's Iron Will: a monster's hit gives the hero Iron Skin (buff 5) 20% of the time.
        equips.ChangeSingleEquip(new EquipData("52007"), false);
        hero.battleObj.AddProp(PropType.hp, 5000);
        slime.transform.position = new Vector3(-1, 0, 0); // its attack box now reaches the hero
        var attack = SlimeAttack(slime);
        for (int i = 0; i < 80 && hero.battleBuff.Buffs.Count == 0; i++)
            attack.SendEvent("attack");
        Assert.Equal("5", Assert.Single(hero.battleBuff.Buffs).GetBuffData().id);
    }

    [Fact]
    public void DevilsAreUnlockedLearnedSavedAndGiveTheirBuffOnAKill()
    {
        StartGame();
        var devils = GameUtils.GetModule<DevilManager>();
        // The first start unlocks the rows with unlock 1; learning needs room under the limit.
        Assert.True(devils.GetData("1").Unlocked && devils.GetData("2").Unlocked);
        Assert.False(devils.CheckLimit());
        devils.LimitCount = 1;
        Assert.True(devils.CheckLimit());
        devils.Learn("1"); // Bloodlust: a kill grants Might (buff 3, atk +5)
        Assert.False(devils.CheckLimit());
        var again = new DevilManager();
        again.OnModuleInit(GameManager.Instance);
        Assert.True(again.GetData("1").Learned);
        Assert.False(again.GetData("2").Learned);

        var hero = GameUtils.Hero.battleObj;
        float atk = hero.GetProp(PropType.atk);
        HeroAttack();
        var slime = Slime(1);
        slime.battleObj.CurHp = 1;
        Swing();
        Assert.Equal(0, slime.battleObj.CurHp);
        Assert.Equal(atk + 5, hero.GetProp(PropType.atk));
    }

    [Fact]
    public void AttackTrapHurtsTheHeroOnceASecondWhileTouching()
    {
        StartGame();
        var hero = GameUtils.Hero;
        AddBeaten(hero.gameObject);
        int hp = hero.battleObj.CurHp;
        var trap = new GameObject("Blade");
        trap.transform.position = new Vector3(5, 0, 0);
        trap.AddComponent<BoxCollider2D>().isTrigger = true;
        var skill = Skill(3001);
        skill.attacks[0].damage = 8;
        trap.AddComponent<AttackTrap>().skill = skill;
        Engine.RunFrames(1);

        hero.transform.position = new Vector3(5, 0, 0);
        Engine.RunFrames(45);
        Assert.Equal(hp - 16, hero.battleObj.CurHp);
        Assert.Equal(2, Hits(hero));
        Assert.Equal(8, LastHit(hero).damage);
        // No hit while jumping or trap-immune.
        hero.StartJump(15, 20); // 1.5 s in the air
        Engine.RunFrames(40);
        Assert.Equal(hp - 16, hero.battleObj.CurHp);
        hero.battleObj.trapImmune = true;
        Engine.RunFrames(40);
        Assert.Equal(hp - 16, hero.battleObj.CurHp);
    }

    // The barrel's hit counting (TrapActivity) is what calls AddHitNum; here the hit is handed on
    // directly. Its damage is the prefab's value.
    class HitBarrel : TrapBombBarrels
    {
        public HitBarrel() { damage = 30; }
        public void Hit() { AddHitNum(); }
    }

    [Fact]
    public void BombBarrelExplodesOnTheHeroInRangeAndGoes()
    {
        StartGame();
        var hero = Hero(100);
        var far = Hero(100);
        far.transform.position = new Vector3(10, 0, 0);
        var barrel = Trap<HitBarrel>("Barrel", 1);
        barrel.time = 0.5f;
        barrel.boxCollider2D = barrel.GetComponent<BoxCollider2D>();
        barrel.boxCollider2D.size = new Vector2(3, 1);
        barrel.sprite = new GameObject("Boom").AddComponent<SpriteRenderer>();
        barrel.sprite.transform.SetParent(barrel.transform, false);
        barrel.sprite.gameObject.SetActive(false);
        Engine.RunFrames(1);

        barrel.Hit();
        Engine.RunFrames(10);
        Assert.Equal(100, hero.battleObj.CurHp);
        Engine.RunFrames(10);
        Assert.True(barrel.sprite.gameObject.activeSelf);
        Assert.Equal(70, hero.battleObj.CurHp);
        Assert.Equal(100, far.battleObj.CurHp);
        barrel.Hit();
        Engine.RunFrames(30);
        Assert.Equal(70, hero.battleObj.CurHp);
        Assert.True(barrel == null);
    }

    [Fact]
    public void BuffsApplyTickStackAndWearOff()
    {
        StartGame();
        var foe = Fighter("Foe", 100);
        var bo = foe.battleObj;
        bo.AddProp(PropType.def, 10);
        Engine.RunFrames(1);

        // Iron Skin (sustained, 6 s): def +5 and +10% while it lasts.
        bo.AddBuff(5);
        Assert.Equal(16.5f, bo.GetProp(PropType.def), 3);
        // Poison (interval 1 s for 3 s, sign Poison): -5 on the next frame and then each second,
        // through the beaten FSM.
        bo.AddBuff(2);
        Assert.True(bo.HasSign(BuffSignType.Poison));
        Engine.RunFrames(2);
        Assert.Equal(95, bo.CurHp);
        Assert.Equal(-5, LastHit(foe).damage);
        Engine.RunFrames(100);
        Assert.Equal(85, bo.CurHp);
        Assert.Equal(3, Hits(foe));
        Assert.False(bo.HasSign(BuffSignType.Poison));

        // Burn stacks by charges up to 3: three at once tick 3 x -3.
        bo.AddBuff(4);
        bo.AddBuff(4);
        bo.AddBuff(4);
        Engine.RunFrames(2);
        Assert.Equal(76, bo.CurHp);
        Assert.True(bo.HasSign(BuffSignType.Burn));
        Assert.Equal(2, foe.battleBuff.Buffs.Count);
        // Another fighter caught by Burn has stacks of its own: the first still burns 3 x -3.
        var other = Fighter("Other", 100);
        other.battleObj.AddBuff(4);
        Engine.RunFrames(29);
        Assert.Equal(67, bo.CurHp);
        Assert.Equal(97, other.battleObj.CurHp);

        // Iron Skin has worn off; a poison-immune fighter takes no poison.
        Engine.RunFrames(90);
        Assert.Equal(10, bo.GetProp(PropType.def), 3);
        bo.immueSign = BuffSignType.Poison;
        bo.AddBuff(2);
        Assert.False(bo.HasSign(BuffSignType.Poison));
        Assert.Single(foe.battleBuff.Buffs);
    }

    [Fact]
    public void BuffEffectsShowEachTimeTheirStateIsEnteredAndAThawResumesTheMainFsm()
    {
        StartGame();
        var foe = Fighter("Foe", 100);
        // Its "main" FSM (engine content) shows the buffs' effects while it walks; a hit leaves that state.
        var main = foe.gameObject.AddComponent<PlayMakerFSM>();
        main.FsmName = "main";
        main.Fsm.AddState("Walk", new RefreshEffectBuff { parent = new FsmGameObject { Value = foe.gameObject } });
        main.Fsm.AddState("Hurt");
        main.Fsm.AddGlobalTransition("hit", "Hurt");
        main.Fsm.AddGlobalTransition("walk", "Walk");
        Engine.RunFrames(35); // the action finds the buffs a second after its first entry
        main.SendEvent("hit");
        main.SendEvent("walk");
        foe.battleObj.AddBuff(2);
        Engine.RunFrames(2);
        Assert.NotNull(foe.transform.Find("Poison"));
        // A poison that wears off while its effect is still loading leaves no effect behind.
        foe.battleBuff.RemoveBuff(2);
        Engine.RunFrames(1);
        foe.battleBuff.AddBuff(2);
        Engine.RunFrames(1);
        foe.battleBuff.RemoveBuff(2);
        Engine.RunFrames(2);
        Assert.Empty(foe.GetComponentsInChildren<SpriteRenderer>());
        // Hit while its effect is loading, the fighter shows it once it walks again.
        foe.battleBuff.AddBuff(2);
        Engine.RunFrames(1);
        main.SendEvent("hit");
        main.SendEvent("walk");
        Engine.RunFrames(2);
        Assert.Single(foe.GetComponentsInChildren<SpriteRenderer>());

        // Frozen, the fighter stops its main FSM; thawed, it runs it again, found again if the
        // reference was lost.
        foe.m_mainfsm = main;
        foe.StopAllAction();
        Assert.False(main.enabled);
        foe.m_mainfsm = null;
        foe.ContinueAllAction();
        Assert.True(main.enabled);
    }

    [Fact]
    public void HitFlashStartsOverOnEveryHit()
    {
        // The hit flash that BeatenEffect turns on for a hit and off after FlashTime: red after 2
        // frames, white 2 later, then the gaps shrink by one frame until they are spent.
        var foe = new GameObject("Foe");
        foe.SetActive(false);
        var skel = foe.AddComponent<Spine.Unity.SkeletonAnimation>();
        var flash = foe.AddComponent<DOMaterialColor>();
        flash.go = foe;
        flash.initFrame = 2;
        flash.addFrame = 1;
        flash.Color = new Color(1, 0, 0, 1);
        foe.SetActive(true);
        Engine.RunFrames(10);
        flash.enabled = false;
        // The next hit flashes as the first did.
        flash.enabled = true;
        Engine.RunFrames(2);
        Assert.Equal(0f, skel.Skeleton.G);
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
}
