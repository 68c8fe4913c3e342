/*
 * Gives an NPC one click action chosen in the inspector: opening a UI, starting a story, or
 * stepping through talk lines that a tween types out. Awake picks the matching info and a
 * priority. When the player walks in, the NPC registers with InteractTriggers, whose enter and
 * exit callbacks toggle the sign, inform the battle UI and reset the talk.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using TMPro;
using System;

[RequireComponent(typeof (Collider2dButton))]
public class Npc : MonoBehaviour
{
    [SerializeField]
    private bool enableTouch;

    [SerializeField]
    private GameObject sign;

    [SerializeField]
    private NpcTriggerType type;

    [SerializeField]
    private OpenUIInfo uiInfo;

    [SerializeField]
    private StartStoryInfo storyInfo;

    [SerializeField]
    private TalkInfo talkInfo;

    private INpcTrigger m_trigger;

    private Collider2D m_collider;

    private int m_priority;

    [Serializable]
    public struct OpenUIInfo : INpcTrigger
    {
        [SerializeField]
        public string uiName;

        public void Trigger()
        {
            Singleton<UIManager>.Instance.LoadUI(uiName, "ui");
        }
    }

    [Serializable]
    public struct StartStoryInfo : INpcTrigger
    {
        public StoryRole story;

        public void Trigger()
        {
            story.StartNewTalk(0);
        }
    }

    [Serializable]
    public class AnotherInfo : INpcTrigger
    {
        [SerializeField]
        private GameObject storyGo;

        public void Trigger()
        {
            GameObject.Instantiate(storyGo);
        }
    }

    [Serializable]
    public class TalkInfo : INpcTrigger
    {
        [SerializeField]
        [Multiline]
        private string[] contents;

        [SerializeField]
        private float duration;

        [SerializeField]
        private ScrambleMode scrambleMode;

        [SerializeField]
        private string scrambleChars;

        [SerializeField]
        private bool richTextEnabled = true;

        [SerializeField]
        private TextMeshPro _textMesh;

        private Tween _tween;

        private int index = 0;

        public void Trigger()
        {
            if(_tween != null)
            {
                // Complete(true) also fires onComplete, which sets _tween back to null, so the
                // next call moves on.
                _tween.Complete(true);
            }
            else if(index == contents.Length)
            {
                OnExit();
            }
            else
            {
                _textMesh.text = string.Empty;
                _tween = _textMesh.DOText(contents[index], duration, richTextEnabled, scrambleMode, scrambleChars);
                _tween.onComplete += OnComplete;
                ++index;
            }
        }

        public void OnExit()
        {
            index = 0;
            if(_tween != null)
            {
                _tween.Complete(true);
            }
            // Cleared after Complete, which would otherwise leave the full line on screen.
            _textMesh.text = string.Empty;
        }

        void OnComplete()
        {
            _tween = null;
        }
    }

    void Awake()
    {
        switch (type)
        {
            case (NpcTriggerType.OpenUI):
                m_trigger = (INpcTrigger)uiInfo;
                // Passed to InteractTriggers on registration; Talk uses 1 and the other types use
                // 2.
                m_priority = 2;
                break;
            case (NpcTriggerType.StartStory):
                // The structs are boxed into the interface as a copy, so storyInfo.story is set
                // before the cast for the copy to carry it.
                storyInfo.story = GetComponent<StoryRole>();
                m_trigger = (INpcTrigger)storyInfo;
                m_priority = 2;
                break;
            case (NpcTriggerType.Talk):
                m_trigger = (INpcTrigger)talkInfo;
                m_priority = 1;
                break;
            default:
                // Any other trigger type stops the component in Awake with an exception.
                throw new ArgumentOutOfRangeException();
        }
        GetComponent<Collider2dButton>().onClick.AddListener(OnClick);

        m_collider = GetComponent<Collider2D>();
    }

    private void OnClick()
    {
        // Clicks do nothing unless enableTouch is set in the inspector.
        if (enableTouch)
            m_trigger.Trigger();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Ignored while an item popup shows.
        if (other.CompareTag(TagMgr.Player) && other.gameObject.layer == LayersMgr.DefaultLayer && !Singleton<ItemUiPopmgr>.Instance.IsshowUi)
        {
            InteractTriggers.RegisterTrigger(m_collider, m_priority, OnEnterTrigger, OnExitTrigger);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag(TagMgr.Player) && other.gameObject.layer == LayersMgr.DefaultLayer)
        {
            InteractTriggers.UnRegisterTrigger(m_collider);
        }
    }

    private void OnEnterTrigger()
    {
        if (sign != null)
        {
            sign.SetActive(true);
        }
        GameUtils.BattleUi.OnEnterNpc(m_trigger, NpcBtnDisplayType.Talk);
    }

    private void OnExitTrigger()
    {
        if (sign != null)
        {
            sign.SetActive(false);
        }
        // An item popup's own button stays while the popup shows.
        if (!Singleton<ItemUiPopmgr>.Instance.IsshowUi)
            GameUtils.BattleUi.OnExitNpc();

        // Only talk triggers keep state to reset; the other types cast to null here.
        TalkInfo talk = m_trigger as TalkInfo;
        if (talk != null)
            talk.OnExit();
    }
}
