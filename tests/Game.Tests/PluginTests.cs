using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using PathologicalGames;
using Spine.Unity;
using UniRx;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

// The game's files that lean on the engine and plug-in stand-ins: triggers, UniRx, the settings,
// the PlayMaker actions (each run inside a real FSM on the objects a prefab would hold), the timer,
// the small pools and the doors' tag/layer check.
public class PluginTests : World
{
    /// <summary>
    /// Creates a named object at pos with a BoxCollider2D. The trigger flag chooses between a
    /// sensor and a solid body. The tag and layer default to Untagged and 0, so tests pass them
    /// only where a filter must see a specific tag or layer.
    /// </summary>
    static GameObject Box(string name, Vector3 pos, bool trigger, string tag = "Untagged", int layer = 0)
    {
        // The tag and layer are set in the initializer, before the collider is added, so the
        // object carries them from the first physics step.
        var go = new GameObject(name) { tag = tag, layer = layer };
        go.transform.position = pos;
        go.AddComponent<BoxCollider2D>().isTrigger = trigger;
        return go;
    }

    // An FSM on go whose first state holds the actions; each other state is reached by the event of its name.
    static Fsm RunFsm(GameObject go, FsmStateAction[] actions, params string[] others)
    {
        // The state added first, "run", holds the actions. A test that still reads "run" as
        // ActiveStateName therefore knows that no event has fired yet.
        var fsm = go.AddComponent<PlayMakerFSM>().Fsm;
        fsm.AddState("run", actions);
        foreach (var name in others)
        {
            fsm.AddState(name);
            // Each extra state is the target of an event with the same name, so ActiveStateName
            // shows exactly which event an action sent.
            fsm.AddTransition("run", name, name);
        }
        return fsm;
    }

    [Fact]
    public void SceneTriggerActsOnItsTargetsOnceWhenThePlayerEnters()
    {
        var hidden = new GameObject("hidden");
        // The hidden object starts inactive, so finding it active later proves that the Activate
        // entry ran.
        hidden.SetActive(false);
        var shown = new GameObject("shown");
        var trigger = Box("trigger", Vector3.zero, true);
        trigger.AddComponent<SceneTrigger>().triggers = new[]
        {
            new SceneTrigger.TriggerInfo { action = SceneTrigger.Mode.Activate, target = hidden },
            new SceneTrigger.TriggerInfo { action = SceneTrigger.Mode.Deactivate, target = shown },
        };
        // A monster overlapping the trigger must not fire it: after one frame the hidden object is
        // still inactive.
        var monster = Box("monster", new Vector3(0.5f, 0, 0), false, TagMgr.Monsters);
        Engine.RunFrames(1);
        Assert.False(hidden.activeSelf);

        // The hero is created at x=10 and run for one frame before moving into the trigger, so the
        // trigger sees it enter rather than appear already inside.
        var hero = Box("hero", new Vector3(10, 0, 0), false, TagMgr.Player);
        Engine.RunFrames(1);
        hero.transform.position = new Vector3(0.5f, 0, 0);
        Engine.RunFrames(1);
        Assert.True(hidden.activeSelf);
        Assert.False(shown.activeSelf);
        // The collider is gone, so leaving and coming back does nothing more.
        Assert.Null(trigger.GetComponent<Collider2D>());
        // Shown is switched back on by hand. Because it is still active after the hero leaves and
        // returns, Deactivate was not applied a second time.
        shown.SetActive(true);
        hero.transform.position = new Vector3(10, 0, 0);
        Engine.RunFrames(1);
        hero.transform.position = Vector3.zero;
        Engine.RunFrames(1);
        Assert.True(shown.activeSelf);
    }

    [Fact]
    public void MessageBrokerDeliversAPublishedEventToItsReceivers()
    {
        // Published before anyone listens: dropped.
        GameMessageBroker.Publish(GameEventType.PlayerHpRefreshed, 1);
        // Only 42 arrives. The first publish comes before the subscription, and the publish of 7
        // comes after Dispose.
        var got = new List<int>();
        var sub = GameMessageBroker.Receive<int>(GameEventType.PlayerHpRefreshed).Subscribe(got.Add);
        GameMessageBroker.Publish(GameEventType.PlayerHpRefreshed, 42);
        sub.Dispose();
        GameMessageBroker.Publish(GameEventType.PlayerHpRefreshed, 7);
        Assert.Equal(new[] { 42 }, got);

        int units = 0;
        // Receive without a type argument gives a stream with no payload. AddTo ties the
        // subscription to the receiver object's lifetime, so the test keeps no handle to dispose.
        GameMessageBroker.Receive(GameEventType.Pickuped).Subscribe(_ => units++).AddTo(new GameObject("receiver"));
        GameMessageBroker.Publish(GameEventType.Pickuped);
        Assert.Equal(1, units);
    }

    [Fact]
    public void LauncherLoadsTheShippedSettings()
    {
        // World runs the [RuntimeInitializeOnLoadMethod]s as the player does.
        var vars = CustomVars.Instance;
        // Each expected value is one the shipped settings hold. A sleepTimeout of -1 is Unity's
        // never-sleep setting.
        Assert.NotNull(vars);
        Assert.Equal(2, vars.INIT_HP_POTION_COUNT);
        Assert.Equal(new Vector3(1.5f, -1f, 0f), vars.COIN_DROP_SCOPE);
        Assert.Equal(51101, vars.INITIAL_EQUIPS[0].Equips[0].EquipId);
        Assert.Equal(new[] { 0, 10, 20 }, vars.DEFAULT_ASSETS);
        Assert.Equal(-1, Screen.sleepTimeout);
    }

    [Fact]
    public void DOColorTweensAndMovesOnOnlyAfterItsHoldTime()
    {
        var go = new GameObject("flash");
        var sprite = go.AddComponent<SpriteRenderer>();
        sprite.color = Color.white;
        // The tween goes from white to red over 1 second and holds for 0.5 seconds before "done"
        // is sent. Only green and blue change, so green falling below 1 shows how far the tween
        // has run.
        var fsm = RunFsm(go, new FsmStateAction[]
        {
            new DOColor { spriteRenderer = sprite, color = new FsmColor { Value = new Color(1, 0, 0, 1) }, durationTime = 1f,
                holdTime = 0.5f, loopNum = 1, sendEvent = FsmEvent.GetFsmEvent("done") },
        }, "done");
        Engine.RunFrames(10);
        Assert.Equal("run", fsm.ActiveStateName);
        // Green between 0.5 and 0.9 after ten frames means the tween is partway through and the
        // hold has not finished.
        Assert.InRange(sprite.color.g, 0.5f, 0.9f);
        Engine.RunFrames(8);
        Assert.Equal("done", fsm.ActiveStateName);
        // Leaving the state killed the tween where it was.
        float g = sprite.color.g;
        Engine.RunFrames(30);
        Assert.Equal(g, sprite.color.g);
    }

    [Fact]
    public void MoveActionsPickAWayByWeightAndMoveTheOwner()
    {
        // AIReadyMove: all the weight on FindPath; a zero weight never wins, and no weight at all sends nothing.
        FsmStateAction Ready(params float[] w) => new AIReadyMove
        {
            probabilitys = System.Array.ConvertAll(w, v => new FsmFloat { Value = v }),
            restEvent = FsmEvent.GetFsmEvent("rest"), findPathEvent = FsmEvent.GetFsmEvent("find"),
            aroundForTargetEvent = FsmEvent.GetFsmEvent("around"), aroundForTargetAnotherSideEvent = FsmEvent.GetFsmEvent("other"),
        };
        // Weights of 0, 100, 0 and 0 can only choose the second way, so this FSM has to reach
        // "find".
        var ai = RunFsm(new GameObject("ai"), new[] { Ready(0, 100, 0, 0) }, "rest", "find", "around", "other");
        // With every weight at zero, no way is picked and the FSM stays in "run".
        var idle = RunFsm(new GameObject("idle"), new[] { Ready(0, 0, 0, 0) }, "rest", "find", "around", "other");

        // TargetMove chases the target at its speed and sends its event within 0.2 of it.
        var target = new GameObject("target");
        target.transform.position = new Vector3(1, 0, 0);
        var mover = new GameObject("mover");
        // The mover starts at the origin and chases a target at x=1 with speed 3. After five
        // frames it is near x=0.5, about halfway there, and it arrives within five more frames.
        var move = RunFsm(mover, new FsmStateAction[]
        {
            new TargetMove { gameObject = new FsmOwnerDefault(), targetObject = new FsmGameObject { Value = target },
                speed = 3f, isNav = false, holdTime = 0f, finishEvent = FsmEvent.GetFsmEvent("arrived") },
        }, "arrived");

        // NavPath: the path's end is brought inside the map (a 10x10 box) and takes the offset.
        Box("map", Vector3.zero, false).AddComponent<PolyNav2D>();
        var far = new GameObject("far");
        far.transform.position = new Vector3(20, 0, 0);
        var posList = new FsmArray();
        var nav = RunFsm(new GameObject("walker"), new FsmStateAction[]
        {
            new NavPath { targetObject = new FsmGameObject { Value = far }, targetOffset = new FsmVector2(new Vector2(0, 1)),
                revertByDirection = false, posList = posList, finishEvent = FsmEvent.GetFsmEvent("path") },
        }, "path");
        GameObject.Find("map").GetComponent<BoxCollider2D>().size = new Vector2(10, 10);

        Engine.RunFrames(5);
        Assert.Equal("find", ai.ActiveStateName);
        Assert.Equal("run", idle.ActiveStateName);
        Assert.InRange(mover.transform.position.x, 0.45f, 0.55f);
        Assert.Equal("run", move.ActiveStateName);
        Assert.Equal("path", nav.ActiveStateName);
        // The far target at x=20 is pulled in to the box's right edge at x=5, and the offset (0,
        // 1) is then added, which gives a path end of (5, 1).
        Assert.Equal(new Vector2(5, 1), (Vector2)posList.Values[posList.Values.Length - 1]);
        Engine.RunFrames(5);
        Assert.Equal("arrived", move.ActiveStateName);
    }

    [Fact]
    public void BoxColliderPosSlidesToTheBoxCornerAndMarksItsCornersOnce()
    {
        // The rock's box spans -0.5..0.5; the target lies level enough to the right, so the
        // monster heads at it and stops at the box's right corner x.
        var rock = Box("rock", Vector3.zero, false);
        var target = new GameObject("target");
        // The target at (3, 2) lies to the right of the rock and is level enough with it, so the
        // monster starting at (-3, 0) stops at the box's right edge, x=0.5.
        target.transform.position = new Vector3(3, 2, 0);
        var monster = new GameObject("monster");
        monster.transform.position = new Vector3(-3, 0, 0);
        var fsm = RunFsm(monster, new FsmStateAction[]
        {
            new BoxColliderPos { target = new FsmGameObject { Value = target }, BoxCollider2D = rock.GetComponent<BoxCollider2D>(),
                curCollidedirection = new FsmEnum { Value = Collidedirection.Note }, finishEvent = FsmEvent.GetFsmEvent("done") },
        }, "done");
        // The global "again" event sends the FSM back into "run", so the action runs a second time
        // on the same monster.
        fsm.AddGlobalTransition("again", "run");
        Engine.RunFrames(15);
        Assert.Equal("done", fsm.ActiveStateName);
        Assert.Equal(0.5f, monster.transform.position.x, 3);
        // Entering again reuses the four corner markers.
        fsm.Event("again");
        Engine.RunFrames(1);
        // Exactly one "test0" exists after the second entry, so the corner markers were reused
        // rather than made again.
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "test0");
    }

    [Fact]
    public void NavMovesWithNoNavMapStayAndSendTheirNavEvent()
    {
        // Each move action with isNav and isPointIsValid on, in a room with no PolyNav2D.
        var target = new GameObject("target");
        target.transform.position = new Vector3(5, 3, 0);
        var to = new FsmGameObject { Value = target };
        var nav = FsmEvent.GetFsmEvent("nav");
        // The five move actions each run on their own object at the origin, and the room has no
        // PolyNav2D for a nav check to use.
        var actions = new FsmStateAction[]
        {
            new NormalizedMove { gameObject = new FsmOwnerDefault(), holdTime = 0f, speed = 2f, isNav = true, isPointIsValid = true,
                NavEvent = nav, normalizedV3 = new FsmVector3 { Value = new Vector3(1, 0, 0) } },
            new PosMove { gameObject = new FsmOwnerDefault(), holdTime = 0f, speed = 2f, posList = new FsmArray(), singlePos = new FsmVector3 { Value = new Vector3(5, 0, 0) },
                isNav = true, isPointIsValid = true, NavEvent = nav },
            new TargetMove { gameObject = new FsmOwnerDefault(), targetObject = to, speed = 2f, holdTime = 0f, isNav = true, isPointIsValid = true, navEvent = nav },
            new TargetYMove { gameObject = new FsmOwnerDefault(), targetObject = to, speed = 2f, holdX = 1f, isUpdate = false,
                isNav = true, isPointIsValid = true, navEvent = nav },
            new UpDownMove { gameObject = new FsmOwnerDefault(), targetObject = to, speed = 2f, isUpdate = false,
                isNav = true, isPointIsValid = true, navEvent = nav },
        };
        var movers = new List<(GameObject go, Fsm fsm)>();
        foreach (var action in actions)
        {
            var go = new GameObject(action.GetType().Name);
            movers.Add((go, RunFsm(go, new[] { action }, "nav")));
        }
        // After two frames, each FSM must be in "nav" and its object must not have moved from the
        // origin.
        Engine.RunFrames(2);
        foreach (var (go, fsm) in movers)
        {
            Assert.Equal("nav", fsm.ActiveStateName);
            Assert.Equal(Vector3.zero, go.transform.position);
        }
    }

    [Fact]
    public void RecycleSelfSendsPooledObjectsBackAndDestroysOthers()
    {
        // The pool is created under the game's prefab pool key, which RecycleSelf uses to
        // recognise pooled objects. The prefab is kept inactive so that only spawned copies are
        // live.
        var pool = PoolManager.Pools.Create(GlobalConfig.Key_PrefabPool);
        var prefab = new GameObject("Bullet");
        prefab.SetActive(false);
        var bullet = pool.Spawn(prefab.transform, new Vector3(3, 3, 0), Quaternion.identity);
        RunFsm(bullet.gameObject, new FsmStateAction[] { new RecycleSelf() });
        var stray = new GameObject("Stray");
        RunFsm(stray, new FsmStateAction[] { new RecycleSelf() });
        Engine.RunFrames(1);

        Assert.False(pool.IsSpawned(bullet));
        Assert.False(bullet.gameObject.activeSelf);
        // The test compares with == null, not Assert.Null, because Unity's overloaded equality
        // treats a destroyed object as null.
        Assert.True(stray == null);
        // The next spawn reuses the recycled bullet.
        Assert.Same(bullet, pool.Spawn("Bullet", Vector3.zero, Quaternion.identity));
    }

    [Fact]
    public void MyTrigger2dEventSendsItsEventOnlyForTheTaggedLayer()
    {
        var sensor = Box("sensor", Vector3.zero, true);
        // The sensor accepts only objects tagged Player that are on the default layer, and both
        // must match.
        var fsm = RunFsm(sensor, new FsmStateAction[]
        {
            new MyTrigger2dEvent { trigger = Trigger2DType.OnTriggerEnter2D, collideTags = new FsmString[] { TagMgr.Player },
                collideLayers = new FsmInt[] { LayersMgr.DefaultLayer }, sendEvent = FsmEvent.GetFsmEvent("hit") },
        }, "hit");
        // The monster has the wrong tag, and the hit box has the right tag on the hit layer.
        // Neither fires the sensor, so the FSM stays in "run".
        Box("monster", Vector3.zero, false, TagMgr.Monsters);
        Box("heroHitBox", Vector3.zero, false, TagMgr.Player, LayersMgr.HitLayer);
        Engine.RunFrames(2);
        Assert.Equal("run", fsm.ActiveStateName);
        // The hero matches both the tag and the layer, so one frame is enough to reach "hit".
        Box("hero", Vector3.zero, false, TagMgr.Player);
        Engine.RunFrames(1);
        Assert.Equal("hit", fsm.ActiveStateName);
    }

    [Fact]
    public void BattleObjectActionsSetTheOwnersStatusAndFinish()
    {
        var knight = new GameObject("knight");
        var battle = knight.AddComponent<BattleObject>();
        var data = new FsmObject();
        // The three actions share one state. "FINISHED" is reached only after all of them have
        // finished, which comes after SetBattleObject has stored the owner's BattleObject in data.
        var fsm = RunFsm(knight, new FsmStateAction[]
        {
            new SetBattleObject { gameObject = new FsmOwnerDefault(), data = data },
            new SwitchBlockStatus { gameObject = new FsmOwnerDefault(), status = true },
            new SwitchStoreDamageStatus { gameObject = new FsmOwnerDefault(), status = true },
        }, "FINISHED");
        // Without a BattleObject the action only finishes.
        var rock = RunFsm(new GameObject("rock"), new FsmStateAction[] { new SwitchBlockStatus { gameObject = new FsmOwnerDefault(), status = true } }, "FINISHED");
        // The rock has no BattleObject, yet it still reaches "FINISHED", so the action ends
        // without setting any status.
        Engine.RunFrames(1);
        Assert.Same(battle, data.Value);
        Assert.True(battle.canBlock);
        Assert.True(battle.storingDamage);
        Assert.Equal("FINISHED", fsm.ActiveStateName);
        Assert.Equal("FINISHED", rock.ActiveStateName);
    }

    [Fact]
    public void InputDirectionTurnsTheAvatarWithTheJoystick()
    {
        var hero = new GameObject("hero");
        hero.AddComponent<SkeletonAnimation>();
        var avatar = hero.AddComponent<Avatar>();
        var axis = new CrossPlatformInputManager.VirtualAxis("Horizontal");
        CrossPlatformInputManager.RegisterVirtualAxis(axis);
        RunFsm(hero, new FsmStateAction[] { new InputSkeletonAnimationDirection { gameObject = new FsmOwnerDefault(), isUpdate = true } });
        // An axis value of -1 turns the avatar left, 0.5 turns it right, and 0 leaves the last
        // facing, RIGHT, in place.
        axis.Update(-1);
        Engine.RunFrames(1);
        Assert.Equal(FaceDirection.LEFT, avatar.faceDirection);
        axis.Update(0.5f);
        Engine.RunFrames(1);
        Assert.Equal(FaceDirection.RIGHT, avatar.faceDirection);
        // No input keeps the facing.
        axis.Update(0);
        Engine.RunFrames(1);
        Assert.Equal(FaceDirection.RIGHT, avatar.faceDirection);
        axis.Remove();
    }

    [Fact]
    public void TimerRepeatsAnActionOnTheFrameLoop()
    {
        int calls = 0, forever = 0;
        // This timer fires three times at 0.1-second intervals. A count of 0 makes the next timer
        // repeat without end, and its handle is kept for Remove.
        Timer.Instance.Add(0.1f, 3, () => calls++);
        var proc = Timer.Instance.Add(0.5f, 0, () => forever++);
        Engine.RunFrames(2);
        // Two frames are not yet one interval. By frame 31 the first timer has stopped at 3 calls
        // and the endless one has run twice.
        Assert.Equal(0, calls);
        Engine.RunFrames(29);
        Assert.Equal(3, calls);
        Assert.Equal(2, forever);
        // After Remove, 30 more frames leave the endless timer's count at 2.
        Timer.Instance.Remove(proc);
        Engine.RunFrames(30);
        Assert.Equal(2, forever);
    }

    [Fact]
    public void SendVpEventSendsToItsTargetOrElseGlobally()
    {
        var heard = new List<string>();
        // A global listener and a listener bound to the bell both hear "Gong". Each one tags what
        // it records, so the list shows which route each send took.
        vp_GlobalEvent<object>.Register("Gong", o => heard.Add("all " + o));
        var bell = new GameObject("bell");
        vp_TargetEvent<object>.Register(bell, "Gong", o => heard.Add("bell " + o));
        FsmStateAction Send(GameObject to, int arg) => new SendVpEvent { eventName = "Gong",
            gameObject = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = new FsmGameObject { Value = to } },
            functionCall = new FunctionCall { ParameterType = "int", IntParameter = arg } };
        RunFsm(new GameObject("a"), new[] { Send(bell, 1) });
        RunFsm(new GameObject("b"), new[] { Send(null, 2) });
        Engine.RunFrames(1);
        // The send aimed at the bell reaches only the bell listener. The send with a null object
        // reaches only the global listener.
        Assert.Equal(new[] { "bell 1", "all 2" }, heard);
    }

    [Fact]
    public void SetCameraFollowFocusesTheCameraOnItsTargetAtOnce()
    {
        var follow = MainCamera();
        // At this speed an ordinary follow would close only 4 of the 40 units in one frame.
        // Reaching x=40 exactly shows that SetCameraFollow places the camera at once.
        follow.moveSpeed = 0.1f; // a smooth follow that closes a tenth of the gap a frame
        follow.Init(new GameObject("hero").transform, follow.GetComponent<Camera>(), new Vector2(-100, -100), new Vector2(100, 100));
        var boss = new GameObject("boss");
        boss.transform.position = new Vector3(40, 0, 0);
        RunFsm(new GameObject("room"), new FsmStateAction[] { new SetCameraFollow { cameraFollow = new FsmGameObject { Value = follow.gameObject },
            target = new FsmGameObject { Value = boss } } });
        Engine.RunFrames(1);
        Assert.Equal(40f, follow.transform.position.x, 3);
    }

    [Fact]
    public void CameraFocusWithoutATargetFollowsTheHeroAgainAfterwards()
    {
        var follow = MainCamera();
        var hero = new GameObject("hero");
        follow.Init(hero.transform, follow.GetComponent<Camera>(), new Vector2(-100, -100), new Vector2(100, 100));
        // A zoom where the camera is (no target of its own): in, a short hold, out.
        bool done = false;
        // With a null target the focus happens where the camera stands. The callback sets done
        // within 60 frames.
        follow.StartFocus(null, 10, 4, 0.1f, 10, () => done = true);
        Engine.RunFrames(60);
        Assert.True(done);
        // After the focus ends, the camera reaches the hero's new x of 30 within one frame, so
        // following has resumed.
        hero.transform.position = new Vector3(30, 0, 0);
        Engine.RunFrames(1);
        Assert.Equal(30f, follow.transform.position.x, 3);
    }

    [Fact]
    public void GuideRoleTagsComeFromAPoolThatReusesThem()
    {
        // StartGame is needed before GuideManager.Instance is used.
        StartGame();
        var guide = GuideManager.Instance;
        var npc = new GameObject("npc");
        // The tag is placed as the npc's first child. A time of -1 gives it no timed return, so
        // the test recycles it by hand.
        guide.CreateRoleTag(RoleTab.TabType.Yellow, npc, new Vector3(0, 1, 0), -1, "Hi");
        var tag = npc.transform.GetChild(0).gameObject;
        Assert.Contains("Hi", tag.GetComponent<RoleTab>().m_Text.text);
        guide.RoleTagRecycle(tag);
        Assert.False(tag.activeSelf);
        // A tag with a time goes back by itself, and the next one is the same object again.
        guide.CreateRoleTag(RoleTab.TabType.Red, npc, new Vector3(0, 1, 0), 0.5f, "Go");
        // The second tag is the same object, taken back from the pool.
        Assert.Same(tag, npc.transform.GetChild(0).gameObject);
        Engine.RunFrames(20);
        Assert.False(tag.activeSelf);
        // The 0.5 time brings the tag back on its own within 20 frames, inactive and detached from
        // the npc.
        Assert.Equal(0, npc.transform.childCount);
    }

    [Fact]
    public void DoorsTakeOnlyThePlayersDefaultLayerCollider()
    {
        StartGame();
        var errors = new List<string>();
        System.Action<string, string> onLog = (type, text) => { if (text.Contains("第9章")) errors.Add(text); };
        Debug.Logged += onLog;
        try
        {
            // A chapter the level table lacks: the door logs instead of moving the hero. It stands
            // away from the hero that the start has loaded.
            var at = new Vector3(50, 0, 0);
            // Chapter 9 is one the level table lacks, so a successful entry shows up as a log
            // message rather than a move. The door stands at x=50, away from the hero that
            // StartGame loaded.
            Box("door", at, true).AddComponent<ChapterDoor>().chapter = 9;
            Box("monster", at, false, TagMgr.Monsters);
            Box("heroHitBox", at, false, TagMgr.Player, LayersMgr.HitLayer);
            Engine.RunFrames(2);
            // The monster's tag and the hit box's layer are both rejected, so nothing is logged
            // after two frames.
            Assert.Empty(errors);
            Box("hero", at, false, TagMgr.Player, LayersMgr.DefaultLayer);
            Engine.RunFrames(1);
            // The hero on the default layer triggers the door exactly once.
            Assert.Single(errors);
        }
        finally
        {
            Debug.Logged -= onLog;
        }
    }
}
