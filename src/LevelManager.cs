/*
 * Generates and drives a run built from chapters, each a list of levels, each a list of rooms
 * picked at random from CSV level rows. At module init, the chapter in progress is restored from
 * save and every other chapter is generated through CalcSingleLevel, CsvGetLevelInfo and
 * CalChapterFinalRooms. During play, a cursor made of m_curLevel, m_curRoom and m_inBonusRoom
 * indexes into m_ChapterInfo. UpdateGameScene advances that cursor when the player leaves through
 * a door and saves progress. SwitchMap loads the game scene, and on the next frame
 * NewMapDataHandle builds the room prefab, enemies, items and NPCs. Init must run after
 * OnModuleInit, because EnterRoom reads the generated chapter dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;
using CSV;
using PathologicalGames;
using UniRx;

public class LevelManager : GameModule
{
    /// <summary>
    /// Keyed by 0-based chapter index. Each inner list is one level's rooms in play order: shuffled
    /// Normal rooms, then one Final room, then an optional Rest room.
    /// </summary>
    private Dictionary<int, List<List<RoomInfo>>> m_chapterInfoDic = new Dictionary<int, List<List<RoomInfo>>>();
    /// <summary>
    /// Assigned by reference from m_chapterInfoDic in EnterRoom, so room state written through it
    /// also changes the dictionary entry. Quit's Clear empties that shared list.
    /// </summary>
    private List<List<RoomInfo>> m_ChapterInfo = new List<List<RoomInfo>>();
    private int m_curRoom;
    private int m_curLevel;
    private RoomInfo m_curRoomInfo;
    /// <summary>
    /// While true, the cursor still points at the parent Normal room, and the bonus room is rebuilt
    /// from that room's BonusRoomId.
    /// </summary>
    private bool m_inBonusRoom;
    public Player Player{ get ; private set; }
    public BattleObject PlayerObj{ get; set; }
    public GameScene GameScene { get; private set; }

    /// <summary>
    /// Set when the cursor runs past the last level. UpdateGameScene then shows the camp panel
    /// instead of advancing. Init and Quit reset it to false.
    /// </summary>
    private bool m_isChapterPassed;
    public DoorPos CurRoomEnterDoor {get;private set;}

    /// <summary>
    /// Runtime state of the current room's dynamic items, index-aligned with the map's items list.
    /// It is null when the map has no items, and it is saved through SaveSingleRoomData.
    /// </summary>
    private SceneItemData[] m_curDynamicItems;
    /// <summary>
    /// Indices of fixed items already used in the current room, as read from save.
    /// </summary>
    private List<int> m_curFixedItems = new List<int>();
    /// <summary>
    /// Counter handed out by GetFixedItemIndex, reset to 0 on each room load.
    /// </summary>
    private int m_curFixedItemIndex;
    [HideInInspector]
    public int CurLevelRelieveCount;

    public override void OnModuleInit(GameManager mgr)
    {
        // Test mode builds nothing, and SetTestScene sets up the player instead.
        if(GameManager.Instance.IsTest)
            return;
        m_chapterInfoDic.Clear();
        var isGaming = Singleton<SaveManager>.Instance.GetGamingStatus();
        var curChapter = Singleton<SaveManager>.Instance.GetCurChapter();
        // The chapter field of the level row keyed by num() is used as the chapter count. Chapter
        // indices here are 0-based while the CSV chapter values start at 1.
        var allLevel = level.getline(level.Instance().num().ToString()).chapter;
        for (int i = 0; i < allLevel; i++)
        {
            if (isGaming && curChapter == i)
            {
                // The saved layout replaces generation only for the chapter in progress, so a
                // resumed run keeps the rooms it started with.
                m_chapterInfoDic[curChapter] = Singleton<SaveManager>.Instance.GetCurChapterData();
            }
            else
            {
                CalcSingleLevel(i);
            }
        }   
    }

    public override void OnModuleResetData(GameManager mgr)
    {
        if(Player != null)
        {
            // Current hp is reset to the hp prop of the static Player.current object, not of the
            // Player property.
            Player.battleObj.CurHp = (int)global::Player.current.battleObj.GetProp(PropType.hp);
            Player.RefreshProps(true);
        }
    }

    /// <summary>
    /// Rebuilds one chapter's layout. It scans level.Datadic in enumeration order and turns each
    /// row whose chapter equals chapter+1 into a level numbered 1, 2, 3, and so on. For example,
    /// chapter 0 collects the rows with chapter 1. The scan stops at the first row with a higher
    /// chapter, so rows of one chapter must be contiguous and ordered by chapter, or later rows are
    /// skipped.
    /// </summary>
    public void CalcSingleLevel(int chapter)
    {
        // Clears the old list in place before the new list replaces it. Anything still holding the
        // old list, such as m_ChapterInfo, sees it empty.
        if(m_chapterInfoDic.ContainsKey(chapter))
            m_chapterInfoDic[chapter].Clear();
        var roomOrder = 0;
        var curChapter = new List<List<RoomInfo>>();
        var curChapterFinalRoomList = new List<string>();
        foreach (var temLine in level.Instance().Datadic)
        {
            var singleLevel = level.getline(temLine.Key);
            if (chapter + 1 == singleLevel.chapter)
            {
                roomOrder ++;
                // Distinct randomFinalRoom strings are collected in first-seen order.
                // CalChapterFinalRooms reads entry 0 as a pool and entry 1 as the last level's
                // Final room.
                if(!curChapterFinalRoomList.Contains(singleLevel.randomFinalRoom))
                {
                    curChapterFinalRoomList.Add(singleLevel.randomFinalRoom);
                }
                curChapter.Add(CsvGetLevelInfo(singleLevel,roomOrder));
            }
            else if (chapter + 1 < singleLevel.chapter)
            {
                break;
            }         
        }
        // Final room ids are only known once every level of the chapter exists.
        CalChapterFinalRooms(curChapter,curChapterFinalRoomList);
        m_chapterInfoDic[chapter] = curChapter;
    }

    /// <summary>
    /// Requires a non-empty string list, and a pool in entry 0 with at least Count-1 ids, or the
    /// indexing throws.
    /// </summary>
    private void CalChapterFinalRooms(List<List<RoomInfo>> _curChapter,List<string> _curChapterFinalRoomList)
    {
        var finalRooms = _curChapterFinalRoomList[0].Split('|');
        // Sorting by fresh Guids shuffles the pool. Take picks distinct ids for every level except
        // the last.
        var randomFinalRooms = finalRooms.OrderBy(d => System.Guid.NewGuid()).Take(_curChapter.Count - 1).ToList();
        // Example: 3 levels with the list ["a|b|c|d", "boss"]. Levels 0 and 1 each get a different
        // random id from a to d, and level 2 gets "boss". Only the first Final room in each level
        // is filled.
        for (int i = 0; i < _curChapter.Count - 1; i++)
        {
            for (int j = 0; j < _curChapter[i].Count; j++)
            {
                if(_curChapter[i][j].SelfType == RoomType.Final)
                {
                    _curChapter[i][j].Id = randomFinalRooms[i];
                    _curChapter[i][j].Name = map.getline(_curChapter[i][j].Id).name;
                    break;
                }
            }            
        }
        for (int j = 0; j < _curChapter[_curChapter.Count - 1].Count; j++)
        {
            if (_curChapter[_curChapter.Count - 1][j].SelfType == RoomType.Final)
            {
                // With more than one level, the second collected string is used whole. With a
                // single level, the first collected string is used whole.
                _curChapter[_curChapter.Count - 1][j].Id = _curChapterFinalRoomList[(_curChapter.Count > 1 ? 1 : 0)];
                _curChapter[_curChapter.Count - 1][j].Name = map.getline(_curChapter[_curChapter.Count - 1][j].Id).name;
                break;
            }
        }
    }

    /// <summary>
    /// Builds one level's room list from a CSV row, where selfLevel is the 1-based level number.
    /// Normal room count, puzzle and reward bonus rooms, their positions, the Final and Rest rooms,
    /// and per-room exit doors are all randomized here. The Final room id is left empty for
    /// CalChapterFinalRooms to fill.
    /// </summary>
    public List<RoomInfo> CsvGetLevelInfo(CSV.level.line singleLevel, int selfLevel)
    {
        var _rooms = new List<RoomInfo>();
        // Exits are always drawn from the three right-hand doors.
        var _outDoorOptions = new[] {DoorPos.RightUp, DoorPos.RightMiddle, DoorPos.RightDown};
                    // Unity's int Random.Range excludes its max, hence the +1. For example, min 3
                    // and max 5 gives 3, 4 or 5.
                    var _roomCount = Random.Range(singleLevel.minRoomNum, singleLevel.maxRoomNum + 1);
                    var _pickRooms = singleLevel.fixedRoom.Split('|');
                    var _randomRooms = singleLevel.randomRoom.Split('|');
                    // Fixed rooms are all kept, and the remainder is filled from the random pool.
                    // With roomCount 4 and fixed "A|B", two random ids are added. If the fixed
                    // rooms outnumber roomCount, Take gets a negative count and adds nothing, so
                    // the level has more rooms than _roomCount.
                    var _chosenRooms = _randomRooms.OrderBy(_=>System.Guid.NewGuid()).Take(_roomCount - _pickRooms.Length).ToArray();
                    _pickRooms = _pickRooms.Concat(_chosenRooms).ToArray();
                    // The reshuffle mixes fixed rooms among the random ones so they do not always
                    // come first.
                    _chosenRooms = _pickRooms.OrderBy(_=>System.Guid.NewGuid()).ToArray();
                    for (var k = 0; k < _chosenRooms.Length; k++)
                    {
                        var _room = new RoomInfo(RoomType.Normal, selfLevel, _chosenRooms[k], false);
                        _rooms.Add(_room);
                    }

                    var _fullBonusRooms = new List<string>();
                    var _fixedBonusRooms = new List<string>();
                    var _bonusNums = Random.Range(singleLevel.minBonusNum, singleLevel.maxBonusNum + 1);
                    // Bonus slots left for reward rooms. A puzzleNum of -1 or 0 skips puzzle
                    // rooms. Otherwise puzzle rooms fill _fullBonusRooms first and use up slots.
                    // For example, 3 bonus slots with 2 puzzle rooms leave 1 reward room, clamped
                    // at 0.
                    var _sureBonusCount = _bonusNums;
                    var _fixedPuzzleRoomSure = false;
                    var _randomPuzzleRoomSure = false;
                    //处理解密房间
                    if (singleLevel.puzzleNum != -1 && singleLevel.puzzleNum != 0)
                    {
                        _fixedPuzzleRoomSure = GameUtils.CsvFieldNotEmpty(singleLevel.fixedPuzzleRoom);
                        _randomPuzzleRoomSure = GameUtils.CsvFieldNotEmpty(singleLevel.randomPuzzleRoom);
                        //20个解密房，出两个
                        if (_fixedPuzzleRoomSure)
                        {
                            // Puzzle selection favors the fixed pool. Fewer fixed than puzzleNum
                            // tops up from the random pool. More takes a random subset, and an
                            // equal count just shuffles them. With no random pool, at most
                            // puzzleNum fixed rooms are used.
                            _pickRooms = singleLevel.fixedPuzzleRoom.Split('|');
                            //固定2，随机，随机出2个
                            if (_randomPuzzleRoomSure)
                            {
                                if (_pickRooms.Length < singleLevel.puzzleNum)
                                {
                                    _randomRooms = singleLevel.randomPuzzleRoom.Split('|');
                                    _chosenRooms = _randomRooms.OrderBy(_=>System.Guid.NewGuid()).Take(singleLevel.puzzleNum - _pickRooms.Length).ToArray();
                                    _pickRooms =  _pickRooms.Concat(_chosenRooms).ToArray();
                                    _fullBonusRooms = _pickRooms.OrderBy(_=>System.Guid.NewGuid()).ToList();
                                }
                                else if (_pickRooms.Length > singleLevel.puzzleNum)
                                {
                                    _fullBonusRooms = _pickRooms.OrderBy(_=>System.Guid.NewGuid()).Take(singleLevel.puzzleNum).ToList();
                                }
                                else
                                {
                                    _fullBonusRooms = _pickRooms.OrderBy(_=>System.Guid.NewGuid()).ToList();
                                }
                            }
                            else
                            {
                                if (_pickRooms.Length > singleLevel.puzzleNum)
                                {
                                    _fullBonusRooms = _pickRooms.OrderBy(_=>System.Guid.NewGuid()).Take(singleLevel.puzzleNum).ToList();
                                }
                                else
                                {
                                    _fullBonusRooms = _pickRooms.OrderBy(_=>System.Guid.NewGuid()).ToList();
                                }
                            }
                        }
                        //随机20个房间，出2个
                        else if (_randomPuzzleRoomSure)
                        {
                            _pickRooms = singleLevel.randomPuzzleRoom.Split('|');
                            if (_pickRooms.Length > singleLevel.puzzleNum)
                            {
                                _fullBonusRooms = _pickRooms.OrderBy(_=>System.Guid.NewGuid()).Take(singleLevel.puzzleNum).ToList();
                            }
                            else
                            {
                                _fullBonusRooms = _pickRooms.OrderBy(_=>System.Guid.NewGuid()).ToList();
                            }
                        }

                        _sureBonusCount = _bonusNums - _fullBonusRooms.Count;
                        if (_sureBonusCount < 0)
                        {
                            _sureBonusCount = 0;
                        }
                    }

                    // Reward rooms follow the same fixed-then-random rule against _sureBonusCount.
                    // _pickRooms and _randomRooms are reused scratch arrays, so their earlier
                    // contents are overwritten.
                    if (_sureBonusCount > 0)
                    {
                        var _fixedBonusRoomSure = GameUtils.CsvFieldNotEmpty(singleLevel.fixedBonusRoom);
                        var _randomBonusRoomSure = GameUtils.CsvFieldNotEmpty(singleLevel.randomBonusRoom);
                        //20个奖励房，出3个
                        if (_fixedBonusRoomSure)
                        {
                            _pickRooms = singleLevel.fixedBonusRoom.Split('|');
                            //固定2，随机，随机出3个
                            if (_randomBonusRoomSure)
                            {
                                if (_pickRooms.Length > _sureBonusCount)
                                {
                                    _fixedBonusRooms = _pickRooms.OrderBy(_=>System.Guid.NewGuid()).Take(_sureBonusCount).ToList();
                                }
                                else if(_pickRooms.Length < _sureBonusCount)
                                {
                                    _randomRooms = singleLevel.randomBonusRoom.Split('|');
                                    _chosenRooms = _randomRooms.OrderBy(_=>System.Guid.NewGuid()).Take(_sureBonusCount - _pickRooms.Length).ToArray();
                                    _pickRooms =  _pickRooms.Concat(_chosenRooms).ToArray();
                                    _fixedBonusRooms = _pickRooms.OrderBy(_=>System.Guid.NewGuid()).ToList();
                                }
                                else
                                {
                                    _fixedBonusRooms = _pickRooms.OrderBy(_=>System.Guid.NewGuid()).ToList();
                                }
                            }
                            else
                            {
                                if (_pickRooms.Length > _sureBonusCount)
                                {
                                    _fixedBonusRooms = _pickRooms.OrderBy(_=>System.Guid.NewGuid()).Take(_sureBonusCount).ToList();
                                }
                                else
                                {
                                    _fixedBonusRooms = _pickRooms.OrderBy(_=>System.Guid.NewGuid()).ToList();
                                }
                            }
                        }
                        //随机20个房间，出3个
                        else if (_randomBonusRoomSure)
                        {
                            _pickRooms = singleLevel.randomBonusRoom.Split('|');
                            if (_pickRooms.Length > _sureBonusCount)
                            {
                                _fixedBonusRooms = _pickRooms.OrderBy(_=>System.Guid.NewGuid()).Take(_sureBonusCount).ToList();
                            }
                            else
                            {
                                _fixedBonusRooms = _pickRooms.OrderBy(_=>System.Guid.NewGuid()).ToList();
                            }
                        }
                    }

                    // Puzzle rooms stay at the front of the combined list, followed by reward
                    // rooms. The count is recomputed from what was actually picked.
                    _fullBonusRooms.AddRange(_fixedBonusRooms);
                    _bonusNums = _fullBonusRooms.Count;
                    if (_bonusNums > 0)
                    {
                        // Sections are 1-based positions among the Normal rooms, used as
                        // _rooms[section-1], so sectionMin must be at least 1.
                        var _sections = new List<int>();
                        for (var k = singleLevel.sectionMin; k <= singleLevel.sectionMax; k++)
                        {
                            _sections.Add(k);
                        }

                        // Bonus rooms get distinct random sections. If the section range is
                        // smaller than the bonus count, fewer sections than bonus rooms result,
                        // and the extra rooms go unused.
                        var _bonusSections = _sections.OrderBy(_=>System.Guid.NewGuid()).Take(_bonusNums).ToList();
                        var _isOut = false;
                        // Sections past the rolled room count are clamped to the last Normal room,
                        // which can create duplicates. For example, roomCount 4 and sections
                        // [2,6,7] become [2,4,4].
                        for (var k = 0; k < _bonusSections.Count; k++)
                        {
                            if (_bonusSections[k] > _roomCount)
                            {
                                _isOut = true;
                                _bonusSections[k] = _roomCount;
                            }
                        }

                        if (_isOut)
                        {
                            // GroupBy deduplicates. For [2,4,4], the distinct list is [2,4], one
                            // duplicate is found, and one bonus room is dropped.
                            var _roomSections = _bonusSections.GroupBy(p => p).Select(p => p.Key).ToList();
                            if (_roomSections.Count < _bonusSections.Count)
                            {
                                var _cout = _bonusSections.Count - _roomSections.Count;
                                for (var k = 0; k < _cout; k++)
                                {
                                    // RemoveAt(0) drops from the front, which holds puzzle rooms
                                    // when any were picked.
                                    _fullBonusRooms.RemoveAt(0);
                                }

                                _bonusSections = _roomSections;
                            }
                        }

                        // One shuffled bonus room goes to each section. BonusPos None means the
                        // entrance is not chosen yet, and UpdateGameScene fixes it the first time
                        // the player leaves that room.
                        var _finalBonusRooms = _fullBonusRooms.OrderBy(_=>System.Guid.NewGuid()).ToList();
                        for (int i = 0; i < _bonusSections.Count; i++)
                        {
                            _rooms[_bonusSections[i] - 1].HasBonus = true;
                            _rooms[_bonusSections[i] - 1].BonusPos = DoorPos.None;
                            _rooms[_bonusSections[i] - 1].BonusRoomId = _finalBonusRooms[i];
                        }
                    }

                    //添加终点
                    var _finalRoom = new RoomInfo(RoomType.Final, selfLevel,string.Empty, false);
                    // The Final room is added after all Normal rooms, and a Rest room, if
                    // configured, comes after it as the level's last room.
                    _rooms.Add(_finalRoom);
                    //添加休息点
                    if (GameUtils.CsvFieldNotEmpty(singleLevel.restRoom))
                    {
                        var _restRoom = new RoomInfo(RoomType.Rest, selfLevel, singleLevel.restRoom, true);
                        _rooms.Add(_restRoom);
                    }

                    // Rooms with a bonus get 2 or 3 exits and other Normal rooms get 1 to 3. Final
                    // and Rest rooms start with no random exits.
                    var roomNums = 0;
                    for (int j = 0; j < _rooms.Count; j++)
                    {
                        if (_rooms[j].SelfType == RoomType.Normal)
                        {
                            if (_rooms[j].HasBonus)
                            {
                                roomNums = Random.Range(2, 4);
                            }
                            else
                            {
                                roomNums = Random.Range(1, 4);
                            }

                            _rooms[j].RandomOutDoors = _outDoorOptions.OrderBy(_=>System.Guid.NewGuid()).Take(roomNums).ToList();
                        }
                        else
                        {
                            _rooms[j].RandomOutDoors = new List<DoorPos>();
                        }
                    }
        return _rooms;
    }

    /// <summary>
    /// Loads the player bundles asynchronously, then creates and initializes the Player with talent
    /// props. It then opens the battle and tips UI and either starts fresh or resumes a saved run.
    /// </summary>
    public void Init()
    {
        // The subscription joins the shared disposable, which ClearDisposable empties after each
        // map finishes loading.
        AssetBundleMgr.LoadAssetBundlesAsync("player","audios","skills","releaseobjs").Subscribe(
        bundles =>{
                this.Player = bundles[0].LoadAsset("Player").GetComponent<Player>();
                this.Player.Init(GameUtils.GetModule<TalentManager>().PlayerProps);
                m_isChapterPassed = false;
                Singleton<UIManager>.Instance.LoadUI<BattleUI>(GlobalConfig.BattleUI,(BattleUI  ui)=>{ui.OnPlayerInited(this.Player);},"ui");
                Singleton<UIManager>.Instance.LoadUI(GlobalConfig.TipsUI,"ui");
                // With no run in progress, debug skip-guide goes to camp, a guide level goes to
                // the guide map, and anything else goes to camp. A saved run resumes in its room
                // and restores stored item data.
                if (!Singleton<SaveManager>.Instance.GetGamingStatus())
                {
                    if (GameManager.Instance.isDebug&&GameManager.Instance.SkipGuide)
                    {
                        EnterCamp();
                    }
                    else if (GuideManager.IsGuidLevel())
                    {
                        EnterGuide();
                    }
                    else
                    {
                        EnterCamp();
                    }
                }
                else
                {
                    EnterRoom();
                    Player.RefreshProps(false);
                    GameUtils.GetModule<ItemManager>().GetStoredTempListData();
                }
            }).AddTo(disposable);
    }

    public void EnterCamp()
    {
        // Camp is a standalone RoomInfo at level 1, not part of any chapter layout, so it never
        // moves the cursor.
        var _campLevel = new RoomInfo(RoomType.Camp,1,GlobalConfig.CampMapID,false);
        // The save flag with id 200 decides between a full module reset and an item refresh on the
        // battle UI.
        if(Singleton<SaveManager>.Instance.GetGuid(200))
        {
            GameManager.Instance.ResetAllModules();
        }
        else{
            GameUtils.BattleUi.RefreashItem();
        }
        SwitchMap(DoorPos.RightMiddle,_campLevel);
    }

    public void EnterGuide()
    {
        var _guideLevel = new RoomInfo(RoomType.Guide,1,GlobalConfig.GuideMapID,false);
        SwitchMap(DoorPos.RightMiddle,_guideLevel);
    }

    /// <summary>
    /// Enters the current chapter's room at the cursor. A resumed run takes the cursor and entry
    /// door from save. A new run saves the freshly generated chapter and starts at level 0, room 0.
    /// </summary>
    public void EnterRoom()
    {
        GameUtils.GetModule<TriggerManager>().Init();
        var _curChapter = Singleton<SaveManager>.Instance.GetCurChapter();
        // Throws if OnModuleInit has not filled this chapter.
        m_ChapterInfo = m_chapterInfoDic[_curChapter];
        DoorPos _lastDoor = DoorPos.RightMiddle;
        if (Singleton<SaveManager>.Instance.GetGamingStatus())
        {
            var _curRoomInfo = Singleton<SaveManager>.Instance.GetCurRoomInfo();
            m_curLevel = _curRoomInfo.Level;
            m_curRoom = _curRoomInfo.Room;
            m_inBonusRoom = _curRoomInfo.InBonusRoom;
            _lastDoor = _curRoomInfo.LastRoomOutDoor;
        }
        else
        {
            Singleton<SaveManager>.Instance.SaveCurChapterData(_curChapter);
            m_curLevel = 0;
            m_curRoom = 0;
            CurLevelRelieveCount = 0;
        }
        // Past the first room, the entry door is derived from layout data. From a bonus room it is
        // the parent's BonusPos, and otherwise it is the previous room's OutDoor. Room 0 keeps the
        // saved door or RightMiddle.
        if (m_curRoom - 1 >= 0)
        {
            if (m_inBonusRoom)
            {
                _lastDoor = m_ChapterInfo[m_curLevel][m_curRoom].BonusPos;
            }
            else
            {
                _lastDoor = m_ChapterInfo[m_curLevel][m_curRoom - 1].OutDoor;
            }
        }

        RoomInfo _curInfo = m_ChapterInfo[m_curLevel][m_curRoom];
        // The run is marked in progress before the map loads, so a later Init resumes through this
        // same path.
        Singleton<SaveManager>.Instance.SetGamingStatus(true);
        if (m_inBonusRoom)
        {
            // Bonus rooms have no entry of their own in the layout, so a temporary RoomInfo is
            // built with no exits.
            _curInfo = new RoomInfo(RoomType.Bonus, _curInfo.SelfLevel, _curInfo.BonusRoomId, false) {RandomOutDoors = new List<DoorPos>()};
        }
        SwitchMap(_lastDoor,_curInfo);
    }

    /// <summary>
    /// Ends a run. The cursor is reset, triggers are uninitialized, saved chapter data is cleared,
    /// items are settled by the win flag, and the guide exits. The current chapter is then
    /// regenerated so the next run gets a new layout, and the player returns to camp.
    /// </summary>
    public void Quit(bool _win,bool _handleDrop = false)
    {
        // This list is the dictionary's own entry, so it is emptied there too until
        // CalcSingleLevel replaces it.
        m_ChapterInfo.Clear();
        m_curLevel = 0;
        m_curRoom = 0;
        m_inBonusRoom = false;
        m_isChapterPassed = false;
        //在任意房间点击保存并退出，然后在重新开局
        //会自动无敌的报错的解决方法
        GameUtils.GetModule<TriggerManager>().UnInit();
        Singleton<SaveManager>.Instance.ClearChapterData();
        GameUtils.GetModule<ItemManager>().CalcSettleItems(_win,_handleDrop);
        
        GuideManager.Instance.Exit();
        
        CalcSingleLevel(Singleton<SaveManager>.Instance.GetCurChapter());
        
        EnterCamp();
    }

    /// <summary>
    /// Starts the async game scene load, frees unused assets, and tells the player a room switch is
    /// happening. m_curRoomInfo is set before NeedSceneSwitchUI, which reads it to choose between
    /// the tween UI and the loading screen.
    /// </summary>
    public void SwitchMap(DoorPos _lastOutDoor, RoomInfo _curRoom)
    {
        AsyncOperation _async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(GlobalConfig.Scene_Game);
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        _async.allowSceneActivation = true;
        PlayerSwitchMap();
        m_curRoomInfo = _curRoom;
        if(NeedSceneSwitchUI())
        {
            Singleton<UIManager>.Instance.LoadUI(GlobalConfig.SwitchSceneUI, "ui");
            Singleton<UIManager>.Instance.CloseUI(GlobalConfig.LoadingScreen);
        }
        else
        {
            Singleton<UIManager>.Instance.LoadUI(GlobalConfig.LoadingScreen, "ui");
        }
        //延迟一帧，不然字典里可能没有下刚加载的东西
        Observable.NextFrame().Subscribe(_ => 
        {
            // This runs one frame later, so the cursor fields read here and in NewMapDataHandle
            // reflect changes the caller made after calling SwitchMap. Pooled prefabs from the
            // previous room are despawned first.
            if (PoolManager.Pools.TryGetValue(GlobalConfig.Key_PrefabPool, out var _temPool))
            {
                _temPool.DespawnAll();
            }
            
            var _assetName = map.getline(_curRoom.Id).prefab;
            // With no prefab, the load stops here and the loading UI is left open.
            if (string.IsNullOrEmpty(_assetName))
            {
                Debug.LogError("地图不存在啊！亲！");
                return;
            }
            GuideManager.CreateGuid(_curRoom.Id);
            EffectsMgr.ins.UpdateEffShow(_curRoom.Id);
            //生成房间内固定道具表
            InitRoomFixedItemList();
            // Bundle order matters, because NewMapDataHandle indexes scenes as 0, scene items as 1
            // and NPCs as 2.
            var _bundleNameList = new string[] { "scenes", "sceneitem", "npc"};
            AssetBundleMgr.LoadAssetBundlesAsync(_bundleNameList).Subscribe(
                bundles =>
                {
                    NewMapDataHandle(bundles, _lastOutDoor, _curRoom, _assetName);
                    // Passing false unloads the bundles but keeps the objects already created from
                    // them.
                    AssetBundleMgr.Unload(_bundleNameList, false);
                    GameUtils.BattleUi.SetCurSceneName(_curRoom.Id,m_curLevel); 
                    if(NeedSceneSwitchUI())
                    {
                        Singleton<UIManager>.Instance.LoadUI<SwitchSceneUI>(GlobalConfig.SwitchSceneUI,(SwitchSceneUI u)=>{u.StartTween();},"ui");
                    }
                    else
                    {
                        Singleton<UIManager>.Instance.CloseUI(GlobalConfig.LoadingScreen);
                    }
                    // Empties the shared disposable, including this subscription and Init's.
                    ClearDisposable();
                }).AddTo(disposable);
        });
    }

    /// <summary>
    /// Saves the cursor for non-camp rooms, instantiates the scene, and places the player at the
    /// start position returned by GameScene.Init. It then spawns enemies, dynamic items and NPCs
    /// from the map entry keyed by prefab name.
    /// </summary>
    private void NewMapDataHandle(GameAssetBundle[] _bundles ,DoorPos _lastOutDoor,RoomInfo _curRoom,string _assetName)
    {   
        //是有意义的房间就记录下来
        if (_curRoom.SelfType != RoomType.Camp)
        {
            Singleton<SaveManager>.Instance.SaveCurRoomInfo(m_curLevel,m_curRoom,m_inBonusRoom,_lastOutDoor);
        }
        //将保存创建地图写在OnSceneLoaded回调中，会导致玩家一到这个房间,manager.hp为0
        //导致一出生就自杀（尸体会产生金币）
        var _sceneObj = _bundles[0].LoadAsset(_assetName);
        var _scene = _sceneObj.GetComponent<GameScene>();
        Vector3 _startPos = _scene.Init(_lastOutDoor,_curRoom);
        SetGameScene(_scene,_startPos);
        Player.OnEnterRoom();
        //创建可交互物件
        if(GameManager.Instance.GetMapDic().TryGetValue(_assetName, out var _temMapInfo))
        {
            // Enemies spawn only in Normal or Final rooms not yet marked cleared, so reloading a
            // cleared room leaves it empty.
            if (_curRoom.SelfType == RoomType.Normal || _curRoom.SelfType == RoomType.Final)
            {
                if (!_curRoom.Succeess)
                {
                    EnemyBornMgr.InitCurSceneEnemy(_temMapInfo, _assetName);   
                }
            }
            if (_temMapInfo.items != null && _temMapInfo.items.Count > 0)
            {
                m_curDynamicItems = null;
                // Saved item states for this cursor position are used if present. Otherwise a
                // fresh array sized to the map's item list is created, with null entries.
                m_curDynamicItems = Singleton<SaveManager>.Instance.GetRoomDynamicItem(m_curLevel,m_curRoom,m_inBonusRoom);
                if (m_curDynamicItems == null || m_curDynamicItems.Length <= 0)
                {
                    m_curDynamicItems = new SceneItemData[_temMapInfo.items.Count];
                }

                for (var j = 0; j < m_curDynamicItems.Length; j++)
                {
                    // Indices beyond the map's item list are skipped. A slot is also skipped if it
                    // was used and has type Destroy, so destroyed items stay gone.
                    if (j >= _temMapInfo.items.Count || ( m_curDynamicItems[j] != null &&
                        (m_curDynamicItems[j].ItemUsed &&
                         m_curDynamicItems[j].ItemType == ControllerType.Destroy)))
                        continue;
                    var _sceneItemObj = _bundles[1].LoadAsset(_temMapInfo.items[j].name);
                    _sceneItemObj.transform.SetParent(_scene.transform);
                    _sceneItemObj.transform.localPosition = _temMapInfo.items[j].pos;
                    _sceneItemObj.transform.localScale = _temMapInfo.items[j].scale;
                    var _itemStatus = _sceneItemObj.GetComponent<PrefabConfig>();
                    // Each spawned item gets a new SceneItemData that replaces the saved entry.
                    // Only used Destroy-type items carry their state over.
                    _itemStatus.ItemStatus = new SceneItemData(j, _itemStatus.StatusType);
                    m_curDynamicItems[j] = _itemStatus.ItemStatus;
                }   
            }

            if (_temMapInfo.npcs != null && _temMapInfo.npcs.Count > 0)
            {
                for (int i = 0; i < _temMapInfo.npcs.Count; i++)
                {
                    // An NPC that is hidden by default appears only when its saved unlock id
                    // equals defaultTalkId. An NPC that is visible by default appears only while
                    // its unlock id is 0.
                    if ((!_temMapInfo.npcs[i].defaultVisible && _temMapInfo.npcs[i].defaultTalkId != Singleton<SaveManager>.Instance.GetStoryNpcUnlockId(_temMapInfo.npcs[i].npcId)) 
                        || (_temMapInfo.npcs[i].defaultVisible && Singleton<SaveManager>.Instance.GetStoryNpcUnlockId(_temMapInfo.npcs[i].npcId) != 0))
                        continue;
                    var _storyRoleObj = _bundles[2].LoadAsset(_temMapInfo.npcs[i].prefabName);
                    _storyRoleObj.transform.SetParent(_scene.transform);
                    _storyRoleObj.transform.localPosition = _temMapInfo.npcs[i].pos;
                    var _storyRole = _storyRoleObj.GetComponent<StoryRole>();
                    _storyRole.Init(_temMapInfo.npcs[i]);
                }
            }
        }
    }

    /// <summary>
    /// Called with the door the player left through. Depending on state, it sends the player from
    /// the guide to camp, shows the camp panel after the chapter is passed, goes into or out of a
    /// bonus room, or saves and advances to the next room.
    /// </summary>
    public void UpdateGameScene(DoorPos _outDoor)
    {
        if (m_curRoomInfo.SelfType == RoomType.Guide)
        {
            EnterCamp();
            return;
        }
        if (m_isChapterPassed)
        {
            GameUtils.BattleUi.ShowSwitchMapPanel(GlobalConfig.CampMapID);
            return;
        }
        
        //表示从bonus房间过来了
        if (m_inBonusRoom)
        {
            // Leaving a bonus room returns to its parent room through the same door. m_inBonusRoom
            // is cleared after SwitchMap, and the deferred load still sees false because it runs
            // on the next frame.
            Singleton<SaveManager>.Instance.SaveSingleRoomData(m_curLevel, m_curRoom, true, m_ChapterInfo[m_curLevel][m_curRoom], m_curDynamicItems);
            SwitchMap(_outDoor, m_ChapterInfo[m_curLevel][m_curRoom]);
            m_inBonusRoom = false;
            return;
        }

        //有随机bonus房间，首次进入，标记奖励房入口位置
        if (m_ChapterInfo[m_curLevel][m_curRoom].HasBonus)
        {
            // The first door used in a room with a bonus becomes its bonus entrance. After that,
            // only that door leads back into the bonus room, and other doors advance normally.
            var _bonusRoom = new RoomInfo(RoomType.Bonus, m_ChapterInfo[m_curLevel][m_curRoom].SelfLevel,
                m_ChapterInfo[m_curLevel][m_curRoom].BonusRoomId, false) {RandomOutDoors = new List<DoorPos>()};
            if (m_ChapterInfo[m_curLevel][m_curRoom].BonusPos == DoorPos.None)
            {
                m_ChapterInfo[m_curLevel][m_curRoom].BonusPos = _outDoor;
                m_inBonusRoom = true;
                Singleton<SaveManager>.Instance.SaveSingleRoomData(m_curLevel, m_curRoom, false, m_ChapterInfo[m_curLevel][m_curRoom], m_curDynamicItems);
                SwitchMap(_outDoor, _bonusRoom);  
                return;
            }
            //正常是返回原先的位置
            if (_outDoor == m_ChapterInfo[m_curLevel][m_curRoom].BonusPos)
            {
                m_inBonusRoom = true;
                Singleton<SaveManager>.Instance.SaveSingleRoomData(m_curLevel, m_curRoom, false, m_ChapterInfo[m_curLevel][m_curRoom], m_curDynamicItems);
                SwitchMap(_outDoor, _bonusRoom); 
                return;
            }  
        }
        // The stored OutDoor later becomes the next room's entry door in EnterRoom and
        // RestartCurRoom.
        m_ChapterInfo[m_curLevel][m_curRoom].OutDoor = _outDoor;
        Singleton<SaveManager>.Instance.SaveSingleRoomData(m_curLevel, m_curRoom, false, m_ChapterInfo[m_curLevel][m_curRoom],null);
        Singleton<SaveManager>.Instance.ClearLastRoomItem(m_curLevel, m_curRoom);
        Singleton<SaveManager>.Instance.ClearSellerData();
        // With no scene, the room is already saved but the cursor does not advance.
        if (GameScene == null)
        {
            Debug.LogError("error: 当前没场景");
            return;
        }

        // Example: a level with 5 rooms and m_curRoom 4 moves to the next level at room 0 and
        // resets the relieve count.
        m_curRoom++;
        if (m_curRoom >= m_ChapterInfo[m_curLevel].Count)
        {
            m_curLevel++;
            m_curRoom = 0;
            CurLevelRelieveCount = 0;
        }
        if (m_curLevel >= m_ChapterInfo.Count)
        {
            m_curLevel = 0;
            m_curRoom = 0;
            m_isChapterPassed = true;
            int tem_unlockChapter = Singleton<SaveManager>.Instance.GetUnlockChapter();
            int tem_curChapter = Singleton<SaveManager>.Instance.GetCurChapter();
            // Unlock progress only moves forward. For example, unlock 2 with current 2 saves 3,
            // and current 3 with unlock 2 saves 3.
            if (tem_curChapter > tem_unlockChapter)
            {
                Singleton<SaveManager>.Instance.SaveUnlockChapter(tem_curChapter);
            }
            else if (tem_curChapter==tem_unlockChapter)
            {
                Singleton<SaveManager>.Instance.SaveUnlockChapter(tem_curChapter+1);
            }  
            GameUtils.BattleUi.ShowSwitchMapPanel(GlobalConfig.CampMapID);
        }
        else
        {
            SwitchMap(_outDoor, m_ChapterInfo[m_curLevel][m_curRoom]);
            if (m_ChapterInfo[m_curLevel][m_curRoom].SelfType == RoomType.Rest)
            {
                // Entering a Rest room raises DevilManager.LimitCount by one.
                GameUtils.GetModule<DevilManager>().LimitCount++;
            }
        }     
    }

    /// <summary>
    /// Simulates one advance without changing the cursor. It returns true only when the next step
    /// leaves the chapter's last level.
    /// </summary>
    public bool IsChapterEnd()
    {
        var _temRoom = m_curRoom;
        var _temLevel = m_curLevel;
        _temRoom++;
        if (_temRoom >= m_ChapterInfo[_temLevel].Count)
        {
            _temLevel++;
        }
        if (_temLevel >= m_ChapterInfo.Count)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reloads the room at the cursor using the same entry-door rules as EnterRoom. It does not
    /// touch save status or triggers.
    /// </summary>
    public void RestartCurRoom()
    {
        DoorPos _lastDoor = Singleton<SaveManager>.Instance.GetGamingStatus() ? Singleton<SaveManager>.Instance.GetCurRoomInfo().LastRoomOutDoor : DoorPos.RightMiddle;
        if (m_curRoom - 1 >= 0)
        {
            if (m_inBonusRoom)
            {
                _lastDoor = m_ChapterInfo[m_curLevel][m_curRoom].BonusPos;
            }
            else
            {
                _lastDoor = m_ChapterInfo[m_curLevel][m_curRoom - 1].OutDoor;
            }
        }
        RoomInfo _curInfo = m_ChapterInfo[m_curLevel][m_curRoom];
        if (m_inBonusRoom)
        {
            _curInfo = new RoomInfo(RoomType.Bonus, _curInfo.SelfLevel, _curInfo.BonusRoomId, false) {RandomOutDoors = new List<DoorPos>()};
        }
        SwitchMap(_lastDoor,_curInfo);
    }

    public void PlayerSwitchMap()
    {
        // Sent at the start of every SwitchMap, before the new room exists.
        GameUtils.SendPlayerFsmEvent("SwitchRoom", "main");
        vp_GlobalEvent.Send("SwitchRoom");
    }

    /// <summary>
    /// Places the player in the new scene facing CurRoomEnterDoor, opens the entry door, and calls
    /// DoorTrigger after 2.5 seconds.
    /// </summary>
    public void SetGameScene(GameScene scene, Vector3 playerPos)
    {
        GameScene = null;
        GameScene = scene;
        //增加单独的人物朝向死亡门方向
        Player.SetFaceDirection(CurRoomEnterDoor);
        Player.transform.position = playerPos;
        GameUtils.SendPlayerFsmEvent("EnterRoom", "main");

        scene.OpenEnterDoor();
        // This local disposable shadows the field, so ClearDisposable does not cancel the timer.
        // It is cleared inside the callback once the timer fires.
        CompositeDisposable disposable = new CompositeDisposable();
        Observable.Timer(System.TimeSpan.FromSeconds(2.5)).Subscribe(_=>
        {
            scene.DoorTrigger();
            disposable.Clear();
        }).AddTo(disposable);
    }

    /// <summary>
    /// Returns the live dictionary, so callers' changes alter generated layouts.
    /// </summary>
    public Dictionary<int, List<List<RoomInfo>>> GetAllChapterData()
    {
        return m_chapterInfoDic;
    }
    /// <summary>
    /// Returns the live current chapter list, not a copy.
    /// </summary>
    public List<List<RoomInfo>> GetCurChapterData()
    {
        return m_ChapterInfo;
    }
    public int GetCurLevel()
    {
        return m_curLevel;
    }
    public int GetCurRoom()
    {
        return m_curRoom;
    }
    public RoomInfo GetCurRoomInfo()
    {
        return m_curRoomInfo;
    }

    public string GetCurRoomIndex()
    {
        // Builds a 1-based label. For example, chapter 0, level 1, room 2 gives "1-2-3".
        return $"{Singleton<SaveManager>.Instance.GetCurChapter()+1}-{GetCurLevel() + 1}-{GetCurRoom() + 1}";
    }

    public bool InBonusRoom()
    {
        return m_inBonusRoom;
    }
    public string InBonusDesc()
    {
        return m_inBonusRoom ? "奖励房间" : "非奖励房间";
    }

    /// <summary>
    /// While in a bonus room, the cursor's room is the parent, so this writes to the parent's
    /// entry. Like SetCurRoomOutDoor, the change persists only on the next SaveSingleRoomData call.
    /// </summary>
    public void SetCurRoomInDoor(DoorPos _indoor)
    {
        m_ChapterInfo[m_curLevel][m_curRoom].InDoor = _indoor;
    }

    public void SetCurRoomOutDoor(DoorPos _outDoor)
    {
        m_ChapterInfo[m_curLevel][m_curRoom].RandomOutDoors.Add(_outDoor);
    }

    /// <summary>
    /// Marks the cursor's room cleared and saves it right away with its item states, so enemies do
    /// not respawn on reload.
    /// </summary>
    public void SetCurRoomSuccess()
    {
        m_ChapterInfo[m_curLevel][m_curRoom].Succeess = true;
        Singleton<SaveManager>.Instance.SaveSingleRoomData(m_curLevel, m_curRoom, m_inBonusRoom, m_ChapterInfo[m_curLevel][m_curRoom], m_curDynamicItems);
    }

    public bool IsCurRoomSuccess()
    {
        return m_ChapterInfo[m_curLevel][m_curRoom].Succeess;
    }

    public void SetCurSceneEnterDoor(DoorPos _pos)
    {
        CurRoomEnterDoor = _pos;
    }

    /// <summary>
    /// Needs m_curDynamicItems, which is null when the map has no items. The flag is saved with the
    /// next SaveSingleRoomData call.
    /// </summary>
    public void SetSceneDynamicItemUsed(int _index)
    {
        m_curDynamicItems[_index].ItemUsed = true;
    }

    /// <summary>
    /// Fixed item use is saved immediately, unlike dynamic items.
    /// </summary>
    public void SetSceneFixedItemUsed(int _index)
    {
        Singleton<SaveManager>.Instance.SaveRoomFixedItem(m_curLevel, m_curRoom, m_inBonusRoom, _index);
    }

    /// <summary>
    /// Run from SwitchMap's deferred step before the room is built, so the counter starts at 0 for
    /// each room.
    /// </summary>
    public void InitRoomFixedItemList()
    {
        m_curFixedItemIndex = 0;
        m_curFixedItems.Clear();
        m_curFixedItems = Singleton<SaveManager>.Instance.GetRoomFixedItem(m_curLevel, m_curRoom, m_inBonusRoom);
    }

    /// <summary>
    /// Post-increment means the first caller gets 0 and the next gets 1. Indices therefore depend
    /// on the order in which fixed items ask for them.
    /// </summary>
    public int GetFixedItemIndex()
    {
        return m_curFixedItemIndex++;
    }

    public bool IsFixedItemUsed(int _index)
    {
        return m_curFixedItems.Contains(_index);
    }

    public void ClearDisposable()
    {
        disposable.Clear();
    }

    /// <summary>
    /// Holds the async bundle-load subscriptions from Init and SwitchMap.
    /// </summary>
    private CompositeDisposable disposable = new CompositeDisposable();

    public void UnloadCurrentScene() 
    {
        // Clearing the reference lets UpdateGameScene detect that no scene is loaded.
        if(GameScene != null)
        {
            Object.Destroy(this.GameScene.gameObject);
            this.GameScene = null;
        }
    }

    /// <summary>
    /// Any room other than the guide and camp counts as battle. This reads m_curRoomInfo, which
    /// SwitchMap sets.
    /// </summary>
    public bool InBattle()
    {
        return m_curRoomInfo.SelfType != RoomType.Guide && m_curRoomInfo.SelfType != RoomType.Camp;
    }

    /// <summary>
    /// Normal and Final rooms use the switch-scene tween UI, and every other room type uses the
    /// loading screen.
    /// </summary>
    public bool NeedSceneSwitchUI()
    {
        return m_curRoomInfo.SelfType == RoomType.Normal || m_curRoomInfo.SelfType == RoomType.Final;
    }

    /// <summary>
    /// Mirrors both sides and heights, so LeftUp pairs with RightDown and LeftMiddle with
    /// RightMiddle. None and any other value give None.
    /// </summary>
    public DoorPos GetOppositeDoor(DoorPos _pos)
    {
        switch (_pos)
        {
            case DoorPos.LeftUp: return DoorPos.RightDown;
            case DoorPos.LeftMiddle: return DoorPos.RightMiddle;
            case DoorPos.LeftDown: return DoorPos.RightUp;
            case DoorPos.RightUp: return DoorPos.LeftDown;
            case DoorPos.RightMiddle: return DoorPos.LeftMiddle;
            case DoorPos.RightDown: return DoorPos.LeftUp;
        }

        return DoorPos.None;
    }
    /// <summary>
    /// Returns a display label for each of the six doors. Any other value gives the fallback label.
    /// </summary>
    public string GetDoorName(DoorPos _pos)
    {
        switch (_pos)
        {
            case DoorPos.LeftUp: return "左上";
            case DoorPos.LeftMiddle: return "左中";
            case DoorPos.LeftDown: return "左下";
            case DoorPos.RightUp: return "右上";
            case DoorPos.RightMiddle: return "右中";
            case DoorPos.RightDown: return "右下";
        }

        return "无";
    }

    //test
    public void SetTestScene(GameScene scene,Vector3 playerPos) 
    {
        // Loads the player bundle synchronously and skips the room flow, leaving the cursor and
        // chapter layouts untouched.
        GameScene = scene;
        Player = AssetBundleMgr.LoadAssetBundle("player","player").GetComponent<Player>();
        var _propList = GameUtils.GetModule<TalentManager>().PlayerProps;
        Player.Init(_propList);
        Player.transform.position = playerPos;
        Singleton<UIManager>.Instance.LoadUI<BattleUI>(GlobalConfig.BattleUI,(BattleUI  ui)=>{ui.OnPlayerInited(this.Player);},"ui");
    }
}
