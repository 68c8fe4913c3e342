/*
 * Chooses one of the state's transitions by percentage weights and sends its event, at once or
 * after a delay. GetRandomEvent rolls 1 to 100 against the running sum of probabilitys, and with
 * noRepeat it rolls again while the result equals the last pick. Delayed sends are polled in
 * OnUpdate, which finishes the action once the event has gone out.
 */
using UnityEngine;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using System.Collections.Generic;
using HutongGames.PlayMaker;

[ActionCategory("MyAction")]
public class RandomProbabilityEvent : FsmStateAction
{
    [HasFloatSlider(0, 10)]
    [Tooltip("延迟")]
    public FsmFloat delay;

    [Tooltip("概率")]
    public int[] probabilitys;

    [Tooltip("确保和上一次随机的不一样的事件")]
    public FsmBool noRepeat;

    private DelayedEvent delayedEvent;

    //随机到的事件
    private int randomEventIndex = 0;
    /// <summary>
    /// -1 means no pick yet; the first entry seeds it with a random transition so noRepeat has
    /// something to avoid.
    /// </summary>
    private int lastEventIndex = -1;


    Dictionary<int, float> DicProbabilitys = new Dictionary<int, float>();


    public override void OnEnter()
    {
        if (State.Transitions.Length == 0) return;

        if (lastEventIndex == -1)
        {
            lastEventIndex = Random.Range(0, State.Transitions.Length);
        }

        // Delays under 0.001 seconds are treated as none.
        if (delay.Value < 0.001f)
        {
            Fsm.Event(GetRandomEvent());
            Finish();
        }
        else
        {
            delayedEvent = Fsm.DelayedEvent(GetRandomEvent(), delay.Value);
        }

    }

    public override void OnUpdate()
    {
        if (DelayedEvent.WasSent(delayedEvent))
        {
            Finish();
        }
    }


    FsmEvent GetRandomEvent()
    {

        do
        {
            float probability = 0;

            // The int maximum of Random.Range is exclusive, so the roll is 1 to 100.
            int randomValue = Random.Range(1, 101);

            for (int i = 0; i < probabilitys.Length; i++)
            {
                var prob = probabilitys[i];

                // Weights {30,50,20} with roll 45: 45 is above 30, then at most 80, so index 1 is
                // chosen; a roll past the total leaves the previous index unchanged.
                if (randomValue <= probability + prob)
                {
                    randomEventIndex = i;
                    break;
                }

                probability += prob;
            }

        } while (noRepeat.Value && State.Transitions.Length > 1 && randomEventIndex == lastEventIndex);


        lastEventIndex = randomEventIndex;

        // Weights line up with transitions by position.
        return State.Transitions[randomEventIndex].FsmEvent;

    }
}
