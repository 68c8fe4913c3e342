/*
 * Picks one of the four move behaviours at random when the state is entered, weighting each by its
 * FSM float, and sends the matching event. OnEnter maps each array index to a MovetheWay value and
 * sorts the weights ascending. It then rolls a whole number from 1 to 100 and walks the running
 * total of weights. DoMove turns the winner into an FsmEvent.
 */
using HutongGames.PlayMaker;
using System.Collections.Generic;
using UnityEngine;


[ActionCategory("MyAction/Move")]
public class AIReadyMove : FsmStateAction
{
    [UIHint(UIHint.Variable)]
    public FsmFloat[] probabilitys = new FsmFloat[4];
    public FsmEvent restEvent;
    public FsmEvent findPathEvent;
    public FsmEvent aroundForTargetEvent;
    public FsmEvent aroundForTargetAnotherSideEvent;

    /// <summary>
    /// Sorts ascending by weight; List.Sort is not stable, so equal weights can come out in either
    /// order.
    /// </summary>
    private List<KeyValuePair<MovetheWay, float>> DictionarySort(Dictionary<MovetheWay, float> dic)
    {
        List<KeyValuePair<MovetheWay, float>> myList = new List<KeyValuePair<MovetheWay, float>>(dic);
        myList.Sort(delegate (KeyValuePair<MovetheWay, float> s1, KeyValuePair<MovetheWay, float> s2)
        {
            return s1.Value.CompareTo(s2.Value);
        });
        return myList;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        float dice = UnityEngine.Random.Range(1, 101);
        Dictionary<MovetheWay, float> dic = new Dictionary<MovetheWay, float>();
        for (int i = 0; i < probabilitys.Length; i++)
        {
            dic.Add((MovetheWay)i, probabilitys[i].Value);
        }
        List<KeyValuePair<MovetheWay, float>> list = DictionarySort(dic);

        // Example: weights 10, 40, 20, 30 sort to 10, 20, 30, 40. A roll of 25 fails against 10
        // and passes against 10+20=30, so the weight-20 entry wins. If the weights add up to less
        // than the roll, nothing matches and no event is sent.
        float sum = 0;
        for (int i=0;i<list.Count;i++)
        {
            var pair = list[i];
            if (dice <= (sum + pair.Value))
            {
                DoMove(pair.Key);
                break;
            }
            sum += pair.Value;
        }
    }

    private void DoMove(MovetheWay movetheWay)
    {
        switch (movetheWay)
        {
            case MovetheWay.Rest:
                Fsm.Event(restEvent);
                break;
            case MovetheWay.FindPath:
                Fsm.Event(findPathEvent);
                break;
            case MovetheWay.MoveAroundForTarget:
                Fsm.Event(aroundForTargetEvent);
                break;
            case MovetheWay.MoveAroundForTargetAnotherSide:
                Fsm.Event(aroundForTargetAnotherSideEvent);
                break;
            default:
                Fsm.Event(restEvent);
                break;
        }
    }
}
