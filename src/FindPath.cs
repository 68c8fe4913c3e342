/*
 * Builds a staircase path of alternating vertical and horizontal legs from the owner to a goal,
 * writes it to posList and sends finishEvent. The goal is the target object's position, or
 * targetPosition taken in the target's local space when both are set, or targetPosition alone as a
 * world point. With neither, the action finishes with no event. A goal within 1.5 units, or
 * isLine, gives a single point. SetDistanceOffset may then pull the last point back toward the
 * owner.
 */
using HutongGames.PlayMaker;
using System;
using System.Collections.Generic;

[ActionCategory("MyAction/Move")]
public class FindPath : FsmStateAction
{
    [RequiredField]
    [Tooltip("移动目标")]
    public FsmGameObject target;
    public FsmVector3 targetPosition;
    public FsmBool isLine = false;
    public FsmVector2 distanceOffset;
    [ArrayEditor(VariableType.Vector2)]
    public FsmArray posList;
    public FsmEvent finishEvent;
    public override void OnEnter()
    {
        if (target.Value == null && targetPosition.IsNone)
        {
            Finish();
            return;
        }
        UnityEngine.Vector2 mubiao = UnityEngine.Vector2.zero;
        if (target.Value != null)
        {
            mubiao = targetPosition.IsNone ? target.Value.transform.position : target.Value.transform.TransformPoint(targetPosition.Value);
        }
        else
        {
            mubiao = targetPosition.Value;
        }



        base.OnEnter();
        List<UnityEngine.Vector2> result = new List<UnityEngine.Vector2>();
        UnityEngine.Vector2 currentPos = Owner.transform.position;
        float offsetY = mubiao.y - currentPos.y;
        float offsetX = mubiao.x - currentPos.x;

        float distance = (mubiao - (UnityEngine.Vector2)Owner.transform.position).magnitude;
        if (distance <= 1.5f || isLine.Value)
        {
            result.Add(mubiao);
            SetDistanceOffset(result, offsetX, offsetY);
            SetPath(result.ToArray());
            return;
        }

        // Random.Range(1, 3) on ints gives 1 or 2 steps, each covering 1/count of the gap on both
        // axes.
        int count = UnityEngine.Random.Range(1, 3);
        float fenY = Math.Abs(offsetY) / count;
        float fenX = Math.Abs(offsetX) / count;

        // 临时位置
        UnityEngine.Vector2 tempCurrentPos = currentPos;

        int rnd1 = UnityEngine.Random.Range(0, 2);
        // rnd1 is forced to 1, so even i are vertical legs and odd i horizontal ones, and each
        // step moves vertically first. Example: owner (0,0), goal (4,-2), count 2 gives (0,-1),
        // (2,-1), (2,-2), (4,-2).
        rnd1 = 1;
        for (int i = 0; i < count * 2; i++)
        {
            float targetValueX, targetValueY;
            if (i % 2 == rnd1)
            {
                // An axis whose gap is under 0.1 gets no legs. This branch needs a distance above
                // 1.5, so at least one axis has legs and the list is not empty.
                if (UnityEngine.Mathf.Abs(offsetX) < 0.1f)
                {
                    continue;
                }

                if (offsetX > 0)
                {
                    targetValueX = tempCurrentPos.x + fenX;
                }
                else
                {
                    targetValueX = tempCurrentPos.x - fenX;
                }

                targetValueY = tempCurrentPos.y;

            }
            else
            {
                if (UnityEngine.Mathf.Abs(offsetY) < 0.1f)
                {
                    continue;
                }

                if (offsetY > 0)
                {
                    targetValueY = tempCurrentPos.y + fenY;
                }
                else
                {
                    targetValueY = tempCurrentPos.y - fenY;
                }

                targetValueX = tempCurrentPos.x;
            }
            tempCurrentPos = new UnityEngine.Vector2(targetValueX, targetValueY);

            result.Add(tempCurrentPos);
        }

        SetDistanceOffset(result, offsetX, offsetY);

        SetPath(result.ToArray());

    }

    /// <summary>
    /// Replaces the last point with one moved back toward the owner: by distanceOffset.y along y
    /// when that is positive, else by distanceOffset.x along x when that is positive. Example: last
    /// point (4,-2), goal below the owner, distanceOffset (0,0.5) gives (4,-1.5). With neither
    /// component positive, the point goes back unchanged.
    /// </summary>
    private void SetDistanceOffset(List<UnityEngine.Vector2> pathList, float valueX, float valueY)
    {
        if (distanceOffset.Value != UnityEngine.Vector2.zero)
        {
            UnityEngine.Vector2 vec = pathList[pathList.Count - 1];
            pathList.RemoveAt(pathList.Count - 1);
            if (distanceOffset.Value.y > 0)
            {
                if (valueY > 0)
                {
                    vec.y -= distanceOffset.Value.y;
                }
                else
                {
                    vec.y += distanceOffset.Value.y;
                }
            }
            else if (distanceOffset.Value.x > 0)
            {
                if (valueX > 0)
                {
                    vec.x -= distanceOffset.Value.x;
                }
                else
                {
                    vec.x += distanceOffset.Value.x;
                }
            }
            pathList.Add(vec);
        }

    }
    /// <summary>
    /// FsmArray holds its values as objects, so each Vector2 is boxed into an object array.
    /// </summary>
    private void SetPath(UnityEngine.Vector2[] path)
    {
        object[] v = new object[path.Length];
        for (int i = 0; i < path.Length; i++)
            v[i] = path[i];
        if (posList == null)
        {
            posList = new FsmArray();
        }
        posList.Values = v;
        Fsm.Event(finishEvent);
    }
}
