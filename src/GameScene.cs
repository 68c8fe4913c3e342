/*
 * Drives one room scene. Init builds the door table for the room type, hides or shows doors and
 * returns the player's spawn point. DoorTrigger then closes the way in, OnOpenDoor opens the way
 * out once the room is cleared, and OpenEnterDoor reopens the entrance. These door methods rely on
 * the room and door state Init sets, and camp rooms skip them. It also sets the map and camera
 * bounds, shows a guide arrow while the camera is left of the out doors, and answers camp queries
 * for combat.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;
using Random = UnityEngine.Random;
using HutongGames.PlayMaker;

public class GameScene : MonoBehaviour {

    /// <summary>
    /// Spawn point returned for camp rooms and when the computed entry door is absent.
    /// </summary>
    public Vector2 defaultPos;

    private Dictionary<DoorPos, Door > m_doorDic;

    /// <summary>
    /// True when this room ends the chapter, so it gets an end-of-chapter portal instead of out
    /// doors.
    /// </summary>
    private bool m_isChapterEnd;
	private RoomInfo m_curRoom;
    /// <summary>
    /// m_enterDoor is the door opposite the one given to Init; m_realEnterDoor is the room's fixed
    /// in door when it has one, otherwise the same door.
    /// </summary>
    private DoorPos m_enterDoor;
    private DoorPos m_realEnterDoor;

	private List<Door> m_outDoors;
	/// <summary>
	/// Leftmost x among the out doors; starts at 0 and keeps its last value when a room has no out
	/// doors.
	/// </summary>
	private float m_outDoorSmallerX = 0;
    public CameraFollow camFollow;

    public Collider2D bounceArea;
    /// <summary>
    /// 当前地图边界
    /// </summary>
    public BoxCollider2D MapArea
    {
        get
        {
            // Reads the collider of the active PolyNav2D map, not this object's.
            return PolyNav2D.current.GetComponent<BoxCollider2D>();
        }

        set
        {
            // The nav map collider takes the given area's size and its offset moved into world
            // space, and a null value falls back to this scene's own BoxCollider2D. Example: size
            // (20,10) and offset (0,0) on an object at (5,0) give offset (5,0) and a camera area
            // from (-5,-5) to (15,5), and then the nav map is rebuilt.
            BoxCollider2D _mapCollider = PolyNav2D.current.GetComponent<BoxCollider2D>();
            value = value != null ? value : GetComponent<BoxCollider2D>();
            _mapCollider.size = value.size;
            _mapCollider.offset = value.offset + (Vector2)value.transform.position;
            var leftBottom = _mapCollider.offset - _mapCollider.size/2f;
            camFollow.SetFollowArea(leftBottom, leftBottom + _mapCollider.size);
            PolyNav2D.current.GenerateMap(true);
        }
    }

    public GameObject camAttachment;
    public SceneMask sceneMask;
    private void Awake()
    {
        var mainCamera = GameObject.FindWithTag("MainCamera");
        if (camAttachment != null)
        {
            var atta = Instantiate(camAttachment, mainCamera.transform);
            // Renaming drops the (Clone) suffix so OnDestroy can find the attachment under the
            // camera by the prefab name.
            atta.name = camAttachment.name;
        }
        camFollow = mainCamera.GetComponent<CameraFollow>();
    }

    private void OnDestroy()
    {
        // The attachment lives under the camera, not this scene, so it has to be destroyed by name
        // here.
        if (camAttachment != null&& camFollow!=null)
        {
            Destroy(camFollow.transform.Find(camAttachment.name).gameObject);
        }
    }

    /// <summary>
    /// Sets up the doors for _curRoom and returns the player's spawn position; the room type picks
    /// one of three setups.
    /// </summary>
    public Vector3 Init(DoorPos _oppositeDoor, RoomInfo _curRoom)
    {
        GameUtils.BattleUi.yellowArrow.SetActive(false);
        m_curRoom = _curRoom;
        Door[] doors;
        // Camp rooms only set chapter door locks and spawn at defaultPos; no door table is built,
        // which is why the other door methods return early for camp.
        if (_curRoom.SelfType == RoomType.Camp)
        {
            ChapterDoor[] _doors = GetComponentsInChildren<ChapterDoor>();
            if (GameManager.Instance.isDebug)
            {
                for (int i = 0; i < _doors.Length; i++)
                {
                    _doors[i].SetUnlockStatus(true);
                }
            }
            else
            {
                int _unlockIndex = Singleton<SaveManager>.Instance.GetUnlockChapter();
                for (int i = 0; i < _doors.Length; i++)
                {
                    // A chapter door opens when its zero-based index is at most the unlocked
                    // index, so an unlocked index of 1 opens chapters 1 and 2 and locks chapter 3.
                    if (_doors[i].chapter - 1 <= _unlockIndex)
                    {
                        _doors[i].SetUnlockStatus(true);
                    }
                    else
                    {
                        _doors[i].SetUnlockStatus(false);
                    }
                }
            }
            GameUtils.GetModule<LevelManager>().SetCurSceneEnterDoor(DoorPos.LeftMiddle);
            return defaultPos;
        }
        else if (_curRoom.SelfType == RoomType.Guide)
        {
            // Guide rooms always enter at LeftMiddle and leave by RightMiddle.
            GameUtils.GetModule<LevelManager>().SetCurSceneEnterDoor(DoorPos.LeftMiddle);
            m_doorDic = new Dictionary<DoorPos, Door>();
            doors = GetComponentsInChildren<Door>();
            for (int i = 0; i < doors.Length; i++)
            {
                // Add throws if two child doors share a position, so each DoorPos may appear only
                // once per scene.
                m_doorDic.Add(doors[i].pos, doors[i]);
            }
            m_enterDoor = DoorPos.LeftMiddle;
            m_realEnterDoor = m_enterDoor;
            m_outDoors = GetOutDoors();
            return m_doorDic[m_enterDoor].GetEnterPos();
        }
        else
        {
            // Reports the level start with the room id, its index and the bonus description.
            GameManager.Instance.platformGateway.SendEvent(GlobalConfig.leveluse, new object[] { GlobalConfig.level_begin,
                GameUtils.GetModule<LevelManager>().GetCurRoomInfo().Id, GameUtils.GetModule<LevelManager>().GetCurRoomIndex(), GameUtils.GetModule<LevelManager>().InBonusDesc() });
            m_isChapterEnd = GameUtils.GetModule<LevelManager>().IsChapterEnd();
            m_doorDic = new Dictionary<DoorPos, Door>();
            doors = GetComponentsInChildren<Door>();
            for (int i = 0; i < doors.Length; i++)
            {

                m_doorDic.Add(doors[i].pos, doors[i]);
            }

            if (_curRoom.SelfType == RoomType.Final || _curRoom.SelfType == RoomType.Rest)
            {
                // Final and Rest rooms use the first right-hand door that exists as their out
                // door; this relies on that enum range order.
                for (int i = (int)DoorPos.RightUp; i <= (int)DoorPos.RightDown; i++)
                {
                    if (m_doorDic.ContainsKey((DoorPos)i))
                    {
                        GameUtils.GetModule<LevelManager>().SetCurRoomOutDoor((DoorPos)i);
                        break;
                    }
                }
            }

            // Every right-hand door is hidden first; the out doors picked from RandomOutDoors are
            // shown again next, so the others stay hidden.
            Door _tempDoor;
            for (int i = (int)DoorPos.RightUp; i <= (int)DoorPos.RightDown; i++)//酒馆、宝箱怪房间的上下门不可见
            {
                if (m_doorDic.TryGetValue((DoorPos)i, out _tempDoor))
                    _tempDoor.SetVisibleStatus(false);
            }
            if (!m_isChapterEnd)
            {
                m_outDoors = GetOutDoors();

                for (int i = 0; i < m_outDoors.Count; i++)
                {
                    m_outDoors[i].SetVisibleStatus(true);
                }

                // A room already won opens its out doors in their idle pose at once, with no open
                // animation, and turns off its main FSM.
                if (_curRoom.Succeess)
                {
                    if (m_outDoors.Count > 0)
                    {
                        ShowCameraArrow();//修改剧场演出摄像机的影响

                        for (int i = 0; i < m_outDoors.Count; i++)
                        {
                            m_outDoors[i].PlayStayOpenAnim();
                        }

                    }

                    // The FSM is disabled one frame later, and clearing the disposable inside the
                    // callback ends this one-shot subscription.
                    CompositeDisposable disposable = new CompositeDisposable();
                    Observable.NextFrame().Subscribe(_ =>
                    {
                        GameUtils.DisableFsm(gameObject, "main");
                        disposable.Clear();

                    }).AddTo(disposable);
                }
            }
            else
            {
                // In a chapter-end room the end portal is re-created at the saved position; a zero
                // vector means none was saved, so nothing is spawned.
                Vector3 pos = Singleton<SaveManager>.Instance.GetFinalRoomPos();
                	
                debug.log(pos, 0);
                if (pos != Vector3.zero)
                {
                        AssetBundleMgr.LoadAssetBundleAsync("sceneitem", "EndChapterDoor")
                        .Subscribe(
                        go =>
                        {
                        	
                            go.transform.SetParent(transform);
                            go.transform.position = pos;
                        }
                    );
                }
            }
            // m_enterDoor is where the player spawns and which door DoorTrigger and OpenEnterDoor
            // act on; m_realEnterDoor only decides which left door stays visible and whether the
            // entry is closed or re-armed.
            m_enterDoor = GameUtils.GetModule<LevelManager>().GetOppositeDoor(_oppositeDoor);
            m_realEnterDoor = m_enterDoor;
            // None means the room has no fixed in door; otherwise that door replaces the one
            // opposite the player's exit.
            if (_curRoom.InDoor != DoorPos.None)
            {
                m_realEnterDoor = _curRoom.InDoor;
            }
            // The left-hand doors are hidden unless they are the real entrance.
            for (int i = (int)DoorPos.LeftUp; i < (int)DoorPos.RightUp; i++)
            {
                Door _door;
                if (m_doorDic.TryGetValue((DoorPos)i, out _door))
                {
                    if (i != (int)m_realEnterDoor)
                        _door.SetVisibleStatus(false);
                }
            }
            Door enterDoor;
            if (m_doorDic.TryGetValue(m_enterDoor, out enterDoor))
            {
                // Non-bonus rooms record the in door only when it is the real entrance, while
                // bonus rooms hide that door entirely, including its item and obstacle.
                if (_curRoom.SelfType != RoomType.Bonus && m_enterDoor == m_realEnterDoor)
                {
                    GameUtils.GetModule<LevelManager>().SetCurRoomInDoor(m_enterDoor);
                }
                else if(_curRoom.SelfType == RoomType.Bonus)
                {
                    enterDoor.HideAll();
                }
                GameUtils.GetModule<LevelManager>().SetCurSceneEnterDoor(m_enterDoor);
                return enterDoor.GetEnterPos();
            }
            else
            {
                // With no door at m_enterDoor, the player spawns at defaultPos, recorded as
                // entering by LeftMiddle.
                GameUtils.GetModule<LevelManager>().SetCurSceneEnterDoor(DoorPos.LeftMiddle);
                return defaultPos;
            }
        }
    }

    /// <summary>
    /// Closes off the way in: the real entrance plays its close animation and ends with the
    /// obstacle on, while a bonus room's entry or a substitute entry door just gets its trigger
    /// collider back.
    /// </summary>
    public void DoorTrigger()
    {
        if (m_curRoom.SelfType == RoomType.Camp) { return; }
        if(m_curRoom.SelfType == RoomType.Bonus)
        {
            m_doorDic[m_enterDoor].SwitchColliderStatus(true);
        }
        else if (m_enterDoor == m_realEnterDoor)
            m_doorDic[m_enterDoor].PlayCloseAnim();
        else
            m_doorDic[m_enterDoor].SwitchColliderStatus(true);
    }

    /// <summary>
    /// 开启门
    /// </summary>
    public void OnOpenDoor(Vector3 _lastMonsterPos)
    {
        // Test runs never open doors or record success.
        if (GameManager.Instance.IsTest) { return; }
        ShowCameraArrow();
        // Guide rooms only animate their out doors open, with no report and no recorded success.
        if (m_curRoom.SelfType == RoomType.Guide)
        {
            for (int i = 0; i < m_outDoors.Count; i++)
            {
                m_outDoors[i].PlayOpenAnim();
            }
        }
        else
        {
            // Reports completion and marks the room won in LevelManager before turning off the
            // main FSM.
            GameManager.Instance.platformGateway.SendEvent(GlobalConfig.leveluse, new object[] { GlobalConfig.level_completed ,
                GameUtils.GetModule<LevelManager>().GetCurRoomInfo().Id, GameUtils.GetModule<LevelManager>().GetCurRoomIndex(), GameUtils.GetModule<LevelManager>().InBonusDesc()});
            GameUtils.GetModule<LevelManager>().SetCurRoomSuccess();
            GameUtils.DisableFsm(gameObject, "main");
            if (m_isChapterEnd)
            {
                Debug.Log("本章节已经全部打通！");
                AssetBundleMgr.LoadAssetBundleAsync("sceneitem", "EndChapterDoor")
                    .Subscribe(
                        go =>
                        {
                            go.transform.SetParent(transform);
                            go.transform.position = _lastMonsterPos;
                            // This saved position is what Init reads back through GetFinalRoomPos
                            // to re-create the portal in this chapter-end room.
                            Singleton<SaveManager>.Instance.SaveFinalRoomPos(_lastMonsterPos);
                        }
                    );
            }
            else
            {
                for (int i = 0; i < m_outDoors.Count; i++)
                {
                    m_outDoors[i].PlayOpenAnim();
                }
            }
        }
    }

    /// <summary>
    /// Shows the entry door open and disables its trigger, so it stays passable without firing
    /// TriggerEvent.
    /// </summary>
    public void OpenEnterDoor()
    {
        if (m_curRoom.SelfType == RoomType.Camp) { return; }
        m_doorDic[m_enterDoor].PlayStayOpenAnim();
        m_doorDic[m_enterDoor].SwitchColliderStatus(false);
    }

    /// <summary>
    /// Builds the out-door list and records the leftmost door x, skipping RandomOutDoors positions
    /// that have no door. Example: for doors at x 10, 4 and 7, comparing 4 to 10 picks index 1, and
    /// then 7 is not below 4, so m_outDoorSmallerX is 4.
    /// </summary>
    private List<Door> GetOutDoors()
    {
        List<Door> outDoors = new List<Door>();
        if (m_curRoom.SelfType == RoomType.Guide)
        {
            outDoors.Add(m_doorDic[DoorPos.RightMiddle]);
        }
        else
        {
            Door _door;
            for (int i = 0; i < m_curRoom.RandomOutDoors.Count; i++)
            {
                if (m_doorDic.TryGetValue(m_curRoom.RandomOutDoors[i], out _door))
                    outDoors.Add(_door);
            }
        }
        int _tempIndex = 0;
        if(outDoors.Count>0)
        {
            for (int i = 0; i < outDoors.Count - 1; i++)
            {
                if (outDoors[i + 1].transform.position.x < outDoors[_tempIndex].transform.position.x)
                    _tempIndex = i + 1;
            }
            m_outDoorSmallerX = outDoors[_tempIndex].transform.position.x;
        }
        return outDoors;
    }
    /// <summary>
    /// Each frame, the yellow arrow shows while the camera x plus its CameraX offset is left of the
    /// leftmost out door. The subscription lasts until this GameObject is destroyed, and each call
    /// adds another one.
    /// </summary>
    void ShowCameraArrow()
    {
        Observable.EveryUpdate().Subscribe(_ =>
        {
            float _curCamPos = camFollow.Trans.position.x + camFollow.CameraX;
            GameUtils.BattleUi.yellowArrow.SetActive(_curCamPos < m_outDoorSmallerX);
        }).AddTo(gameObject);
    }

    /// <summary>
    /// 得到对面阵营的兵,因为要控制副本里的兵和英雄SkeletonAnimation上ReadOnlyGop的数量同时增减，
    /// 所以要全部返回！！！！
    /// </summary>
    /// <param name="campType"></param>
    /// <returns></returns>
    public List<Role> GetCampRole(CampType campType)
    {
        // Monsters come from the PlayMaker global array monsters, skipping empty slots and objects
        // without a Role; PLAYER gives only the hero, and any other camp type gives an empty list.
        List<Role> rolesList = new List<Role>();
        if (campType == CampType.MONSTER)
        {
            FsmArray monModel = PlayMakerGlobals.Instance.Variables.GetFsmArray("monsters");
            if (monModel.IsNone)
            {
                return rolesList;
            }
            for (int i = 0; i < monModel.Length; i++)
            {
                if (monModel.Values[i] != null)
                {
                    Role monRole = (monModel.Values[i] as GameObject).GetComponent<Role>();
                    if (monRole != null)
                    {
                        rolesList.Add(monRole);
                    }
                }
            }
        }
        else if (campType == CampType.PLAYER)
        {
            rolesList.Add(GameUtils.Hero.GetComponent<Role>());
        }
        return rolesList;
    }

    /// <summary>
    /// 对面阵营，只处理怪物对己方阵营和己方阵营对怪物
    /// </summary>
    /// <param name="campType"></param>
    /// <returns></returns>
    public CampType GetOpposingCampType(CampType campType)
    {
        // CampType values are combined with |, so MONSTER's opponents come back as the PLAYER and
        // FRIENDLYARMY flags together; any other value throws.
        if (campType == CampType.PLAYER || campType == CampType.FRIENDLYARMY)
        {
            return CampType.MONSTER;
        }
        else if (campType == CampType.MONSTER)
        {
            return CampType.PLAYER | CampType.FRIENDLYARMY;
        }
        throw new System.Exception("Error CampType" + campType);
    }
}
