/*
 * Drives guide finger markers through GuideManager: on entry each configured item either recycles
 * the marker at its path or creates one with its offset, time, type and scale. The finished event
 * is then sent at once, or later through Timer.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("MyAction/Guide/")]
public class FingerUIAction : FsmStateAction
{
    public FingerUIActionItem[] TagObjArr;

    public FsmFloat tiem;
    public FsmEvent finishedEvent;

    /// Reset

    public override void Reset()
    {
        base.Reset();
        finishedEvent = null;
        TagObjArr = null;
    }

    /// 进入

    public override void OnEnter()
    {
        for (int i = 0; i < TagObjArr.Length; i++)
        {
            var e = TagObjArr[i];
            // Recycle takes precedence; an item with recycle off and a null path value is skipped.
            if (e.IsRecycle.Value)
            {
                GuideManager.Instance.FingerUIRecycle(e.path.Value);
            }
            else if (e.path.Value != null)
            {
                GuideManager.Instance.CreateFingerUI(e.path.Value, e.Offset.Value, e.tiem.Value, (int) e.itype, e.Scale.Value);
            }
        }

        // A time of exactly zero sends the event in the same call; any other value schedules it
        // through Timer.
        if (tiem.Value == 0)
        {
            if (finishedEvent != null) Fsm.Event(finishedEvent);
        }
        else
        {
            Timer.Instance.Add(tiem.Value, 1, () =>
            {
                if (finishedEvent != null) Fsm.Event(finishedEvent);
            });
        }
    }

    #region FingerType enum

    public enum FingerType
    {
        Finger = 1,
        Loops = 2
    }

    #endregion

    #region Nested type: FingerUIActionItem

    public class FingerUIActionItem : FsmStateAction
    {
        public FsmString path;
        public FsmFloat tiem;
        public FsmBool IsRecycle = false;

        [ObjectType(typeof (FingerType))]
        public FingerType itype = FingerType.Finger;

        public FsmFloat Scale = 1;
        public FsmVector3 Offset = Vector3.zero;
    }

    #endregion
}
