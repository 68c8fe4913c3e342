/*
 * Runs an NPC's branching dialogue read from the story CSV table. ContentAnalyze collects the
 * lines from defaultTalkId up to an end-marked line, splits them into groups and then tells the
 * NPC's FSM it is ready. StartNewTalk chooses a group, and DoTalk shows its lines one at a time in
 * StoryUI. Each finished line goes through FinishCallBack, which fires its event, saves any
 * unlock, advances the index and loops back into DoTalk. An option line halts that loop and is
 * shown as a two-choice box, and the answer starts the group the chosen option names.
 */
using System;
using System.Collections.Generic;
using CSV;
using HutongGames.PlayMaker;
using UnityEngine;

public class StoryRole: MonoBehaviour
{
	public int id;
	public string npcName;
	public bool defaultUnlock = true;
	public int defaultTalkId = 0;
	public string defaultTalk = "救命啊!";

	private float showTime = 1.5f;
	private int m_talkIndex = 0;
    private int m_nextTalkId;

    private Dictionary<int, List<CSV.story.line>> m_curContents = new Dictionary<int, List<CSV.story.line>>(); //当前对话内容
	private List<CSV.story.line> m_curTalk = new List<CSV.story.line>(); //当前会话
	private Role m_role;

	private void Awake()
	{
		m_role = GetComponent<Role>();

		// In test mode the dialogue is built from inspector values without waiting for Init.
		if (GameManager.Instance.IsTest)
		{
			m_nextTalkId = defaultTalkId;
			ContentAnalyze();
		}
	}

	//初始化(由点位文件传入)
	public void Init(NpcSpawn _data)
	{
		id = _data.npcId;
		npcName = _data.name;
		defaultTalkId = _data.defaultTalkId;
		defaultTalk = _data.defaultTalk;
		m_nextTalkId = defaultTalkId;
		ContentAnalyze();
	}

    //对话内容解读
    private void ContentAnalyze()
    {
        List<CSV.story.line> _content = new List<CSV.story.line>();
        var _collecting = false;
        // Collection follows Datadic's enumeration order. It starts at the key equal to
        // defaultTalkId and stops after the first line with endMark 1. If that key is absent,
        // nothing is collected.
        foreach (var _item in CSV.story.Instance().Datadic)
        {
            if (string.Compare(_item.Key, defaultTalkId.ToString()) == 0)
            {
                _collecting = true;
            }

            if (_collecting)
            {
                var _data = CSV.story.getline(_item.Key);
                _content.Add(_data);
                if (_data.endMark == 1)
                {
                    _collecting = false;
                    break;
                }
            }
        }

        var _key = 0;
        for (var _i = 0; _i < _content.Count; _i++)
        {
            var _line = _content[_i];
            if (_i == 0)
            {
                _key = _content[0].id;
            }

            if (_line.continueMark == 1)
            {
                _key = _line.id;
            }
            if (!m_curContents.ContainsKey(_key))
            {
                m_curContents.AddOrSet(_key, new List<CSV.story.line>());
            }
            m_curContents[_key].Add(_line);
        }

        //通知npc话组初始化完毕(由npc的FSM进行监听)
        GameUtils.SendObjFsmEvent(gameObject, "StoryRoleInit");
    }

	//开始一组对话(_talkGroupId:替代目标id 由FSM调用传入 对应Fsm中设置的变量)
    public void StartNewTalk(int _talkGroupId = 0)
    {
        var _monsters = PlayMakerGlobals.Instance.Variables.FindFsmArray("monsters");
        // While the global monsters array holds anything, the NPC only shows its defaultTalk
        // bubble.
        if (_monsters.Values.Length > 0)
        {
            m_role.Talk(defaultTalk, showTime, null);
            return;
        }
        m_talkIndex = 0;
        // A group id of 0 means the saved next group. The chosen id must be a key built by
        // ContentAnalyze.
        m_curTalk = m_curContents[_talkGroupId == 0 ? m_nextTalkId : _talkGroupId];
        DoTalk();
    }

    //内容判断
    private void DoTalk()
    {
	    if (m_talkIndex >= m_curTalk.Count)
	    {
		    // After the last line, that line's next field, unless it is -1, sets the group the
		    // following StartNewTalk uses.
		    var _next = m_curTalk[m_curTalk.Count - 1].next;
		    if (_next != -1)
		    {
			    //跳转到给定的下一对话内容
			    m_nextTalkId = _next;
		    }
		    return;
	    }
		var _curData = m_curTalk[m_talkIndex];
	    // Option lines are shown by TalkCallBack instead, so the loop stops here and waits for the
	    // player's choice.
	    if (_curData.option == 1)
	    {
		    return;
	    }
	    // npcTalk 0 shows the NPC's name and portrait. Any other value shows the player's name
	    // with no portrait.
	    if (_curData.npcTalk == 0)
	    {
		    Singleton<UIManager>.Instance.LoadUI<StoryUI>(GlobalConfig.StoryUI, ui =>
		    {
			    var _portrait = _curData.portrait;
			    ui.OnShow(_curData.content, npcName, _portrait, showTime, true, () =>
			    {
				    FinishCallBack(gameObject);
			    });
		    }, "ui");
	    }
		else
		{
			Singleton<UIManager>.Instance.LoadUI<StoryUI>(GlobalConfig.StoryUI, ui =>
			{
				ui.OnShow(_curData.content, GlobalConfig.PlayerName, string.Empty, showTime, false, () =>
				{
					FinishCallBack(GameUtils.Hero.gameObject);
				});
			}, "ui");
		}
    }

    private void FinishCallBack(GameObject _obj)
    {
	    //进行事件回调(暂时没有应用场景：)
	    var _event = m_curTalk[m_talkIndex].finishEvent;
	    if (GameUtils.CsvFieldNotEmpty(_event, false))
	    {
		    GameUtils.SendObjFsmEvent(gameObject, _event);
	    }

		var _data = m_curTalk[m_talkIndex];
		
		//解锁下一段并保存
		if (_data.unlock != -1)
		{
            Singleton<SaveManager>.Instance.SaveStoryNpcUnlockId(id, _data.unlock);
		}

	    // The event and unlock belong to the line just shown, so they run before the index moves
	    // on. If the next line is an option, its box opens and the following DoTalk returns at it.
	    if (++m_talkIndex < m_curTalk.Count)
	    {
		    TalkCallBack(m_curTalk[m_talkIndex]);
	    }

        DoTalk();
	}

	private void TalkCallBack(CSV.story.line _data)
	{
		if (_data.option != 1)
		{
			return;
		}

		// Each option field is split on '|' into text, action type and next group id. For example,
		// Yes|0|205 gives text Yes, action type 0 and next group 205.
		var _option1 = new OptionInfo(_data.option1.Split('|'), _data.option1Arg);
		var _option2 = new OptionInfo(_data.option2.Split('|'), _data.option2Arg);
		Singleton<UIManager>.Instance.LoadUI<ConfirmBox>(GlobalConfig.ConfirmBox, ui =>
		{
			ui.OnShow(new ConfirmInfo(_data.content, option2Choose =>
			{
				// A true answer means the second option was picked.
				if (option2Choose)
				{
					OptionAnalyze(_option2); 
					StartNewTalk(_option2.next);
				}
				else
				{
					OptionAnalyze(_option1); 
					StartNewTalk(_option1.next);
				}
			}, _option1.content, _option2.content));
		}, "ui");
	}

	private void OptionAnalyze(OptionInfo _option)
	{
        // 选项的动作的具体实现
        switch (_option.actionType)
        {
            case StoryActionType.Talk:
                break;
            case StoryActionType.UseItem:
            {
	            // UseItem expects arg as itemId|count and removes the items: 12|3 adds -3 to item
	            // 12.
	            var _args = _option.arg.Split('|');
	            var _itemId = int.Parse(_args[0]);
	            var _itemCount = -int.Parse(_args[1]);
                GameUtils.GetModule<ItemManager>().AddItemCount(_itemId,_itemCount);
                break;
            }
        }
	}

	private struct OptionInfo
	{
		public string content;
		public StoryActionType actionType;
		public int next;
		public string arg;

		public OptionInfo(string[] _content,string _arg)
		{
			content = _content[0];
			actionType = (StoryActionType)int.Parse(_content[1]);
			next = int.Parse(_content[2]);
			// arg becomes empty when the CSV field counts as empty.
			arg = GameUtils.CsvFieldNotEmpty(_arg, false) ? _arg : string.Empty;
		}
	}
}
