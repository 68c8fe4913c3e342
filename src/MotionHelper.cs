/*
 * Builds per-frame movement steppers: each method captures a transform and a target and returns a
 * function that the caller invokes with the frame's delta time until it returns true.
 */
using System;
using UnityEngine;

public static class MotionHelper
{
    private struct ParabolaInfo
    {
        public float a;
        public float b;
        public float c;
        public float vx;
    }

    public static Func<float, bool> ParabolicMove(Transform trans, Vector3 targetPos, ParabolaMotionArgs motion)
    {
        ParabolaInfo pInfo = new ParabolaInfo();

        if (Mathf.Approximately(targetPos.x, trans.position.x))
        {
            // Nudges the target 0.01 left or right when it sits straight above or below the start,
            // since the curve is solved as y over x and needs distinct x values.
            targetPos.x += UnityEngine.Random.Range(0, 2) == 0 ? 0.01f : -0.01f;
        }

        Vector2 start = new Vector2(trans.position.x, trans.position.y);
        Vector2 end = new Vector2(targetPos.x, targetPos.y);

        float deltaX = end.x - start.x;

        float height = motion.height;

        // Apex of the arc: halfway along x and height above the start.
        Vector3 pos = new Vector3(start.x + deltaX / 2, start.y + height, targetPos.y);

        pInfo.vx = deltaX / motion.duration;

        float startXSq = Mathf.Pow(start.x, 2);
        float apexXSq = Mathf.Pow(pos.x, 2);
        float endXSq = Mathf.Pow(end.x, 2);
        Vector2 d1 = start - end;
        Vector2 d2 = start - (Vector2) pos;
        // Solves y = a·x² + b·x + c through start, apex and end. For example, start (0,0), end
        // (2,0) and height 1 give apex (1,1), a = -1, b = 2 and c = 0.
        pInfo.b = (d1.y * (startXSq - apexXSq) - d2.y * (startXSq - endXSq)) / (d1.x * (startXSq - apexXSq) - d2.x * (startXSq - endXSq));
        // From the slopes start-apex and start-end, whose x gaps are never zero.
        pInfo.a = (d2.y / d2.x - d1.y / d1.x) / (pos.x - end.x);
        pInfo.c = start.y - pInfo.a * startXSq - pInfo.b * start.x;

        float time = 0;

        return (dt) =>
        {
            pos = trans.position;
            pos.x += pInfo.vx * dt;
            pos.y = pInfo.a * pos.x * pos.x + pInfo.b * pos.x + pInfo.c;

            bool ended = false;

            time += dt;

            // Once elapsed time passes duration, the transform snaps to the end point and the
            // stepper reports completion.
            if (time > motion.duration)
            {
                pos = end;
                ended = true;
            }

            trans.position = pos;

            return ended;
        };
    }

    public static Func<float, bool> LineMove(Transform trans, Vector3 targetPos, float time)
    {
        // delta is a velocity per second, so the transform covers the distance in about time
        // seconds; time then counts down to decide when to stop.
        Vector3 delta = (targetPos - trans.position) / time;

        return (dt) =>
        {
            Vector3 pos = trans.position + delta * dt;
            trans.position = pos;

            time -= dt;
            return time < 0;
        };
    }
}
