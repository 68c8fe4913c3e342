/*
 * Shows one chapter level's rooms as a row of nodes joined by lines, gives each node a state
 * image, and moves an arrow from the previous room to the current one before closing. Init keeps
 * only the level's normal and final rooms, copies the first node and line children when more are
 * needed, and sets each node's image index through RoomDataAnalyze. It then parks the arrow on the
 * node at m_showIndex and pauses game time. StartTween either starts the arrow move or goes
 * straight to the closing delay. Update measures real time, because timeScale is zero, and waits
 * 1.5 seconds for the move and 2 more before closing and resuming time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SwitchSceneUI : UIBase
{
    /// <summary>
    /// Values are cast to int and used as the AlterableImage index on each node, so this order must
    /// match the images set on that component.
    /// </summary>
    enum RoomNodeType
    {
        NormalPassed,
        NormalLock,
        NormalCur,
        EndCur,
        EndLock,
        BossCur,
        BossLock,
    }

    RectTransform m_arrow;
    public Transform m_grid;
    public RectTransform bg;
    GameObject m_sceneDataItem;
    Transform m_lineGrid;
    GameObject m_line;
    Text m_name;

    List<RoomInfo> m_levelData = new List<RoomInfo>();
    /// <summary>
    /// Room index from LevelManager, used directly as an index into the grid children.
    /// </summary>
    int m_curRoomIndex;

    /// <summary>
    /// Node the arrow starts on: one before the current room, unless the current room is the first
    /// or a bonus room, in which case the arrow starts where it ends and no move plays.
    /// </summary>
    int m_showIndex;
    /// <summary>
    /// Real-time stamp shared by both waits in Update; each phase resets it when it starts.
    /// </summary>
    float m_lastTime;
    bool m_startDelay;
    bool m_startTween;
    public override void OnGetComp()
    {
        m_arrow = transform.Find("arrow").GetComponent<RectTransform>();
        // The first child of each grid is the template for the copies made in Init.
        m_sceneDataItem = m_grid.GetChild(0).gameObject;
        m_lineGrid = transform.Find("lineGrid");
        m_line = m_lineGrid.GetChild(0).gameObject;
        m_name = transform.Find("name").GetComponent<Text>();
    }
    public override void Init()
    {
        base.Init();
        var chapterData = GameUtils.GetModule<LevelManager>().GetCurChapterData();
        var curLevel = GameUtils.GetModule<LevelManager>().GetCurLevel();
        m_curRoomIndex = GameUtils.GetModule<LevelManager>().GetCurRoom();
        // The title joins the chapter name from the current room's map row with the 1-based level
        // number, so level index 2 shows 3.
        m_name.text = $"{CSV.map.getline(chapterData[curLevel][m_curRoomIndex].Id).chapterName}{curLevel + 1}层";

        m_levelData.Clear();
        // Only normal and final rooms become nodes; other room types are left off the path.
        for (int i = 0; i < chapterData[curLevel].Count; i++)
        {
            if (chapterData[curLevel][i].SelfType == RoomType.Normal ||
                chapterData[curLevel][i].SelfType == RoomType.Final)
            {
                m_levelData.Add(chapterData[curLevel][i]);
            }
        }

        // Grid children are reused across openings and only the shortfall is instantiated; for
        // example, 6 rooms with 4 existing children make 2 copies.
        int loadItemNum = m_levelData.Count - m_grid.childCount;
        if (loadItemNum > 0)
        {
            for (int i = 0; i < loadItemNum; i++)
            {
                var item = Instantiate(m_sceneDataItem);
                item.transform.SetParent(m_grid);
                item.transform.localScale = Vector3.one;
                item.transform.setLocalPosZ(0);
            }
            // Lines are topped up to one fewer than the rooms.
            if (m_lineGrid.childCount < m_levelData.Count - 1)
            {
                for (int i = m_lineGrid.childCount; i < m_levelData.Count - 1; i++)
                {
                    var line = Instantiate(m_line);
                    line.transform.SetParent(m_lineGrid);
                    line.transform.localScale = Vector3.one;
                    line.transform.setLocalPosZ(0);
                }
            }
        }


        for (int i = 0; i < m_levelData.Count; i++)
        {
            var item = m_grid.GetChild(i);
            // The last level index (chapter count minus 1) is passed so RoomDataAnalyze can tell a
            // boss final room from an ordinary level end.
            item.GetComponent<AlterableImage>().Index = RoomDataAnalyze(m_levelData[i], i, m_curRoomIndex, chapterData.Count - 1, curLevel);
            item.gameObject.SetActive(true);
            var txt = item.transform.Find("name").GetComponent<Text>();
            // Only the current room's node shows its name.
            if (i == m_curRoomIndex)
            {
                txt.text = CSV.map.getline(chapterData[curLevel][m_curRoomIndex].Id).name;
                txt.gameObject.SetActive(true);
            }
            else
            {
                txt.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < m_levelData.Count - 1; i++)
        {
            m_lineGrid.GetChild(i).gameObject.SetActive(true);
        }

        m_showIndex = m_curRoomIndex;
        if (m_curRoomIndex > 0 && !GameUtils.GetModule<LevelManager>().InBonusRoom())
        {
            m_showIndex = m_curRoomIndex - 1;
        }
        // The background widens by 150 per gap on a base of 314; 5 rooms give 314 + 4 × 150 = 914.
        bg.sizeDelta = new Vector2(314 + (m_levelData.Count - 1) * 150, bg.sizeDelta.y);

        var point = m_grid.GetChild(m_showIndex).Find("arrowPoint");
        m_arrow.SetParent(point);
        m_arrow.localPosition = Vector3.zero;
        // Because the game is paused here, Update times its waits with realtimeSinceStartup, and
        // timeScale returns to 1 only when the close fires.
        Time.timeScale = 0;
    }
    public override void Uninit()
    {
        base.Uninit();
        // Children are hidden rather than destroyed so the next Init can reuse them.
        for (int i = 0; i < m_grid.childCount; i++)
        {
            m_grid.GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < m_lineGrid.childCount; i++)
        {
            m_lineGrid.GetChild(i).gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Chooses a node state from the room type and the node's position relative to the current
    /// room. A normal room before, at or after the current index is passed, current or locked. A
    /// final room is current or locked, using the boss variants when _curLevel is at or past
    /// _maxLevel. Any other type falls back to passed.
    /// </summary>
    int RoomDataAnalyze(RoomInfo _room, int _index, int _curRoomIndex, int _maxLevel, int _curLevel)
    {
        var index = _curRoomIndex;
        switch (_room.SelfType)
        {
            case RoomType.Normal:
                if (_index < index)
                {
                    return (int)RoomNodeType.NormalPassed;
                }
                else if (_index == index)
                {
                    return (int)RoomNodeType.NormalCur;
                }
                else
                {
                    return (int)RoomNodeType.NormalLock;
                }
            case RoomType.Final:
                if (_curLevel >= _maxLevel)
                {
                    if (_index == index)
                    {
                        return (int)RoomNodeType.BossCur;
                    }
                    else
                    {
                        return (int)RoomNodeType.BossLock;
                    }
                }
                else
                {
                    if (_index == index)
                    {
                        return (int)RoomNodeType.EndCur;
                    }
                    else
                    {
                        return (int)RoomNodeType.EndLock;
                    }
                }
            default:
                return (int)RoomNodeType.NormalPassed;
        }
    }
    public void StartTween()
    {
        // When the arrow already sits on the current room, no move is needed and only the closing
        // delay runs.
        if (m_showIndex == m_curRoomIndex)
        {
            DelayClose();
            return;
        }
        var point = m_grid.GetChild(m_curRoomIndex).Find("arrowPoint");
        // SetParent keeps the arrow's world position, so it stays over the previous node until the
        // StartMove event sent to its state machine acts.
        m_arrow.SetParent(point);
        GameUtils.SendObjFsmEvent(m_arrow.gameObject, "StartMove", "main");
        m_startTween = true;
        m_lastTime = Time.realtimeSinceStartup;
    }
    private void Update()
    {
        if (m_startTween)
        {
            var nowTime = Time.realtimeSinceStartup;
            // Allows 1.5 seconds of real time for the arrow move before the closing delay begins.
            if (nowTime - m_lastTime >= 1.5f) 
            {
                m_startTween = false;
                DelayClose();
            }
        }
        if (m_startDelay)
        {
            var nowTime = Time.realtimeSinceStartup;
            if (nowTime - m_lastTime >= 2f)
            {
                m_startDelay = false;
                // After a further 2 seconds the panel closes and normal game time resumes.
                Close(20f);
                Time.timeScale = 1;
            }
        }
    }
    void DelayClose()
    {
        m_startDelay = true;
        m_lastTime = Time.realtimeSinceStartup;
    }
}
