/*
 * Sends the event of one of the state's transitions, chosen by priority. Transition indices are
 * sorted by their priority value, and the highest one whose isRuns flag is true wins; its event is
 * sent and the action finishes. With isUpdate the choice is retried each frame until one is sent.
 */
using UnityEngine;
using System.Collections.Generic;
using HutongGames.PlayMaker;

//按照优先级进行事件发送
[ActionCategory("MyAction")]
public class PriorityEvent : FsmStateAction
{
    //优先级数据
    public int[] prioritys;

    //是否进行运算
    public FsmBool[] isRuns;

    public bool isUpdate;

    /// <summary>
    /// Sorts ascending by priority; List.Sort is not stable, so equal priorities have no fixed
    /// order.
    /// </summary>
    List<KeyValuePair<int, int>> DictionarySort(Dictionary<int, int> dic)
    {
        List<KeyValuePair<int, int>> lst = new List<KeyValuePair<int, int>>(dic);

        lst.Sort(delegate (KeyValuePair<int, int> s1, KeyValuePair<int, int> s2)
        {
            return s1.Value.CompareTo(s2.Value);
        });

        return lst;
    }


    public override void OnEnter()
    {
        // Without transitions there is no event to send, so the action does nothing.
        if (State.Transitions.Length == 0) return;
        SendEvent();
    }

    void SendEvent()
    {
        Dictionary<int, int> dic = new Dictionary<int, int>();

        // Index i ties together prioritys, isRuns and State.Transitions, so all three must line
        // up.
        for (int i = 0; i < prioritys.Length; i++)
        {
            dic.Add(i, prioritys[i]);
        }

        var lst = DictionarySort(dic);

        // Walks from the end to test the highest priority first: priorities {5,1,9} with isRuns
        // {true,true,false} skip index 2 and send index 0.
        for (int i = lst.Count - 1; i >= 0; i--)
        {
            if (isRuns[lst[i].Key].Value)
            {
                Fsm.Event(State.Transitions[lst[i].Key].FsmEvent);
                Finish();
                break;
            }
        }
    }


    public override void OnUpdate()
    {
        base.OnUpdate();

        if (isUpdate)
        {
            SendEvent();
        }
    }
}
