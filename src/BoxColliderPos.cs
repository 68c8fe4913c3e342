/*
 * Steers the owner around a box collider toward a target. OnEnter turns the collider's corner
 * points into world space and picks side L when the owner is right of the target, R otherwise. If
 * that pick equals the side stored last time it is flipped, so the side used always differs from a
 * stored L or R. The owner heads straight at the target when nearly level with it and the side was
 * not flipped; otherwise it heads toward a corner. OnUpdate moves along that direction until the
 * owner's x passes the corner x for its side, then sends finishEvent.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("MyAction/Move")]
public class BoxColliderPos : FsmStateAction
{
    [RequiredField]
    [HutongGames.PlayMaker.Tooltip("移动目标")]
    public FsmGameObject target;
    public FsmFloat Scale = 1;
    public FsmFloat speed = 10;
    public BoxCollider2D BoxCollider2D;
    /// <summary>
    /// Unit direction set by OnEnter; zero means OnUpdate does nothing.
    /// </summary>
    private Vector3 moveV3;
    [ObjectType(typeof(Collidedirection))]
    public FsmEnum curCollidedirection;
    private UnityEngine.Vector2[] points;
    private GameObject[] markers = new GameObject[4];
    public FsmEvent finishEvent;
    private Role role;
    public override void OnEnter()
    {
        points = PolyNavObstacle.GetBoxCollider2D(BoxCollider2D);

        for (int i = 0; i < points.Length; i++)
        {
            points[i] = BoxCollider2D.transform.TransformPoint(points[i]);
        }

        for (int i = 0; i < points.Length; i++)
        {
            // One marker per corner, made on the first entry and moved on the later ones.
            if (markers[i] == null)
            {
                markers[i] = new GameObject("test" + i);
            }
            markers[i].transform.position = points[i];
        }


        if (target.Value == null)
        {
            Finish();
            return;
        }
        UnityEngine.Vector2 mubiao = target.Value.transform.position;
        UnityEngine.Vector2 curpos = Owner.transform.position;

        // The absolute value gives 0 to 180 degrees from the +x direction. Owner (0,0) and target
        // (3,1) give about 18.4, which takes the straight route; target (1,3) gives about 71.6 and
        // a corner route.
        float angle = GetAngle(curpos, mubiao);

        angle = UnityEngine.Mathf.Abs(angle);

        Collidedirection curEModeType = Collidedirection.Note;
        if (curpos.x > mubiao.x)
        {
            curEModeType = Collidedirection.L;
        }
        else
        {
            curEModeType = Collidedirection.R;
        }

        bool isTwo = false;
        if (curEModeType == (Collidedirection)curCollidedirection.Value)
        {
            isTwo = true;
            if (curEModeType == Collidedirection.L)
            {
                curEModeType = Collidedirection.R;
            }
            else
            {
                curEModeType = Collidedirection.L;
            }
        }

        if (!isTwo && angle <= 25f)
        {
            moveV3 = (mubiao - curpos).normalized;
        }
        else if ((!isTwo) && angle >= 165f)
        {
            moveV3 = (mubiao - curpos).normalized;
        }
        else if (curpos.y > mubiao.y)
        {
            if (curEModeType == Collidedirection.L)
            {
                moveV3 = (points[3] - curpos).normalized;
            }
            else
            {
                moveV3 = (points[2] - curpos).normalized;
            }
        }
        else if (curpos.y < mubiao.y)
        {
            if (curEModeType == Collidedirection.L)
            {
                moveV3 = (points[0] - curpos).normalized;
            }
            else
            {
                moveV3 = (points[1] - curpos).normalized;
            }
        }
        curCollidedirection.Value = curEModeType;
        var avatar = Owner.GetComponent<Avatar>();
        role = avatar != null ? avatar.GetComponent<Role>() : null;
        if (avatar != null)
        {
            // Facing is set only when the avatar has no Role or its Role allows turning; L leaves
            // FlipX false and R sets it true.
            if (role == null || (role != null && role.IsTurn))
            {
                if ((Collidedirection)curCollidedirection.Value == Collidedirection.L)
                {
                    avatar.skel.skeleton.FlipX = false;
                }
                else
                {
                    avatar.skel.skeleton.FlipX = true;
                }
            }
        }
    }
    /// <summary>
    /// Returns the angle from p1 to p2 in degrees. acos(dx / length) gives 0 to π radians, 180 / (π
    /// / a) converts that to degrees, and the sign follows dy, so the range is -180 to 180.
    /// </summary>
    private float GetAngle(UnityEngine.Vector2 p1, UnityEngine.Vector2 p2)
    {
        float xl = p2.x - p1.x;
        float yl = p2.y - p1.y;
        float ls = UnityEngine.Mathf.Sqrt(UnityEngine.Mathf.Pow(xl, 2) + UnityEngine.Mathf.Pow(yl, 2));
        float degreeV = UnityEngine.Mathf.Acos(xl / ls);
        float angle = 180.0f / (UnityEngine.Mathf.PI / degreeV);
        if (yl < 0)
            angle = -angle;
        else if ((yl == 0) && (xl < 0))
            angle = 180;
        return angle;
    }
    public override void OnUpdate()
    {
        if (moveV3 == UnityEngine.Vector3.zero)
        {
            return;
        }
        Owner.transform.position = Owner.transform.position + (moveV3 * speed.Value * Scale.Value * Time.deltaTime);
        if (((Collidedirection)curCollidedirection.Value) == Collidedirection.L)
        {
            // Stops at corner 0's x for L and corner 1's x for R, snapping x exactly onto it; the
            // two-value Vector3 sets z to 0.
            if (Owner.transform.position.x <= points[0].x)
            {
                Owner.transform.position = new Vector3(points[0].x, Owner.transform.position.y);
                moveV3 = Vector3.zero;
                Fsm.Event(finishEvent);
            }
        }
        else if (((Collidedirection)curCollidedirection.Value) == Collidedirection.R)
        {
            if (Owner.transform.position.x >= points[1].x)
            {
                Owner.transform.position = new Vector3(points[1].x, Owner.transform.position.y);
                moveV3 = Vector3.zero;
                Fsm.Event(finishEvent);
            }
        }
        else
        {
            // Any stored side other than L or R ends the move at once.
            moveV3 = Vector3.zero;
            Fsm.Event(finishEvent);
        }

    }
}
