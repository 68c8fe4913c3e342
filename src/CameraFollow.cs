/*
 * Moves an orthographic camera after a target within a rectangle, and layers shake, a z-rotation
 * wobble and a zoom focus on top of that movement. Init sets the transform, camera and target, and
 * must run before following starts. Each Update counts down the shake delay and steps the focus.
 * Unless following is released or there is no target, it then strips last frame's shake offset,
 * eases toward the clamped target point, stores that as position, adds fresh shake and applies the
 * rotation. AdjustPos does the clamping for Init, AdjustCamera and following.
 */
using UnityEngine;


public class CameraFollow : MonoBehaviour
{
    public float moveSpeed = 1f;            //摄像机移动
    public float lookAheadPos = 2f;         //朝向前方的距离
    public float verticalOffset = 1f;       //玩家y轴偏移
    public float focusOffset = 0.06f;       //聚焦时间
    public SpriteRenderer flashRen;         //闪屏ui物体
    /// <summary>
    /// Orthographic size captured in Awake; the focus quit phase zooms back to this value.
    /// </summary>
    private float _cameraSize;

    private Transform m_Trans;              //摄像机自身transform
    private Camera m_Camera;                //摄像机本身
    private Transform m_target;             //跟踪目标
    private float m_OffestZ;                //摄像机与人物的Z轴偏移
    private Vector2 m_Min;                  //摄像机位置左下角限制
    private Vector2 m_Max;                  //摄像机位置右上角限制

    //抖动参数
    private float m_ShakeValueX;            //抖动达到的水平位移
    private float m_ShakeValueY;            //抖动达到的垂直位移
    private float m_MaxShakeValueY;         //垂直方向振幅
    private float m_MaxShakeValueX;         //水平方向振幅
    private float m_ShakeTime;              //已抖动的时间
    private float m_ShakeInterval;          //完成一次的时间
    private float m_MaxShakeTime;           //抖动持续时间
    private float m_shakeDelay;             //抖动延迟
    /// <summary>
    /// False while a shake delay runs. While it is false, Update neither removes nor adds the shake
    /// offset.
    /// </summary>
    private bool m_canShake;

    //旋转参数
    private float m_RotateValue;            //旋转角度
    private float m_MaxRotateValue;         //最大旋转角度
    private float m_RotateTime;             //旋转已进行的时间
    private float m_RotateInterval;         //一次旋转的时间
    private float m_MaxRotateTime;          //最大旋转持续时间

    //聚焦参数
    private float m_FocusEnterSpeed;        //聚焦速度
    private float m_FocusStayTime;          //聚焦停留时间
    private float m_TargetFocusSize;        //聚焦到屏幕大小
    private float m_FocusStayTotalTime;     //聚焦停留总时间
    private float m_FocusQuitSpeed;         //聚焦离开速度
    private bool m_FocusEnterFinished;      //聚焦进入结束
    private bool m_IsFocusing;              //是否在聚焦状态
    private Transform m_FocusTransform;     //聚焦目标
    private bool m_IsReleaseFollow;         //是否解除了对目标的跟踪

    private Vector3 m_Position;             //摄像机最终位置
    private float m_cameraX;
    private float m_cameraY;
    private bool m_canFollow;

    //动画参数
    private System.Action _onFocusComplete;

    public float CameraX {
        get { return m_cameraX; }
    }

    public float CameraY {
        get { return m_cameraY; }
    }

    public Transform Trans {
        get { return m_Trans; }
    }

    /// <summary>
    /// Camera position from the last Update with shake excluded.
    /// </summary>
    public Vector3 position {
        get {
            return m_Position;
        }
    }

    /// <summary>
    /// 解除目标跟踪
    /// </summary>
    public bool releseFollow
    {
        set
        {
            // Releasing places the camera at its unshaken position. Resuming adds the current
            // shake back, because the next Update subtracts the shake offset from the transform
            // and would otherwise drift by that amount.
            if (m_IsReleaseFollow != value)
            {
                if (value)
                {
                    m_Trans.localPosition = position;
                }
                else
                {
                    Vector3 pos = m_Trans.localPosition;
                    pos.x += m_ShakeValueX;
                    pos.y += m_ShakeValueY;
                    m_Trans.localPosition = pos;
                }
                m_IsReleaseFollow = value;
            }
        }
        get
        {
            return m_IsReleaseFollow;
        }
    }

    void Awake()
    {
        Camera camera = GetComponent<Camera>();
        // Scales the flash sprite to exactly cover the view. For example, size 5 and aspect 1.6
        // give 16 by 10 units.
        Vector3 size = new Vector3(camera.aspect * camera.orthographicSize * 2, 
            camera.orthographicSize * 2, 1);
        flashRen.transform.localScale = size;
        _cameraSize = camera.orthographicSize;
    }

    void Start() {
        if (GameManager.Instance.isDebug) {
            // In debug mode, adds an FPS display to the camera object.
            gameObject.AddComponent<ShowFPSOnGUI>();
        }
    }

    //初始化
    public void Init(Transform target, Camera camera, Vector2 min, Vector2 max)
    {
        m_Trans = transform;
        m_Camera = camera;
        m_target = target;
        SetFollowArea(min, max);
        // The camera's starting z is kept as the fixed depth that AdjustPos writes into every
        // position.
        m_OffestZ = m_Trans.localPosition.z;
        m_Trans.localPosition = AdjustPos(m_target.transform.localPosition);
        m_Position = m_Trans.localPosition;
        m_canFollow = true;
        m_canShake = true;
    }
    //设置跟踪范围
    public void SetFollowArea(Vector2 min, Vector2 max)
    {
        m_Min = min;
        m_Max = max;
    }

    //开始抖动
    public void StartShake(float interval, float count, float valueX, float valueY, float delay = 0f)
    {
        m_ShakeValueX = 0;
        m_ShakeValueY = 0;

        m_MaxShakeValueX = valueX;
        m_MaxShakeValueY = valueY;
        m_ShakeTime = 0;
        m_ShakeInterval = interval;
        // Total shake duration. For example, interval 0.1 and count 4 last 0.4 s, which is four
        // full sine cycles.
        m_MaxShakeTime = interval * count;
        m_shakeDelay = delay;
        // A positive delay turns shaking off until Update counts the delay down to zero.
        if (m_shakeDelay > 0)
            m_canShake = false;
    }

    public void SetFollowStatus(bool _active) {
        m_canFollow = _active;
    }

    //开始旋转2
    public void StartRotate(float interval, float count, float value)
    {
        m_RotateValue = 0;
        // The value is added straight to the quaternion's raw z component rather than to an angle,
        // so it is scaled down. For example, 5 becomes 0.05.
        m_MaxRotateValue = value / 100f;

        m_RotateTime = 0;
        m_RotateInterval = interval;
        m_MaxRotateTime = interval * count;
    }

    //开始聚焦
    public void StartFocus(Transform target, float enterSpeed, float cameraSize, float stayTime,
        float quitSpeed, System.Action cb)
    {
        // The current target is remembered so that the end of the focus can restore it, even when
        // no new target is given.
        cachedTarget = m_target;
        if (target != null)
        {
            m_target = target;
        }
        m_FocusEnterSpeed = enterSpeed;
        m_TargetFocusSize = cameraSize;

        m_FocusStayTime = 0;
        m_FocusStayTotalTime = stayTime;

        m_FocusQuitSpeed = quitSpeed;

        m_FocusEnterFinished = false;
        m_IsFocusing = true;

        _onFocusComplete = cb;
    }

    //更新聚焦
    void UpdateCameraFocus()
    {
        if (!m_FocusEnterFinished)
        {
            m_FocusEnterFinished = Mathf.Approximately(m_Camera.orthographicSize, m_TargetFocusSize);
            if (!m_FocusEnterFinished)
            {
                // Shrinks the size by at most deltaTime*enterSpeed per frame; Min stops the step
                // at the remaining gap. For example, size 5, target 3, speed 4 and dt 0.1 step by
                // 0.4 to 4.6. If the target is larger, the gap is negative and Min takes it, so
                // the size jumps there in one frame.
                float lerp = Mathf.Min(m_Camera.orthographicSize - m_TargetFocusSize, Time.deltaTime * m_FocusEnterSpeed);
                m_Camera.orthographicSize -= lerp;
            } else {
                // Once the focus size is reached, the target becomes the original size, so the
                // quit phase zooms back out.
                m_TargetFocusSize = _cameraSize;
            }
        }
        else
        {
            if (m_FocusStayTime < m_FocusStayTotalTime)
            {
                m_FocusStayTime += Time.deltaTime;
            }
            else
            {
                bool focusQuitComplete = Mathf.Approximately(m_Camera.orthographicSize, m_TargetFocusSize);
                if (!focusQuitComplete)
                {
                    // Max with a negative step grows the size by at most deltaTime*quitSpeed. For
                    // example, going from 3 to 5 with speed 2 and dt 0.1 gives max(-2,-0.2), which
                    // grows the size to 3.2.
                    float lerp = Mathf.Max(m_Camera.orthographicSize - m_TargetFocusSize, -Time.deltaTime * m_FocusQuitSpeed);
                    m_Camera.orthographicSize -= lerp;
                }
                else
                {
                    // Ends the focus, restores the cached target, then invokes the callback.
                    m_IsFocusing = false;
                    m_target = cachedTarget;
                    if (_onFocusComplete != null) _onFocusComplete();
                }
            }
        }
    }

    //停止抖动
    public void StopShake()
    {
        m_ShakeValueX = 0;
        m_ShakeValueY = 0;
        m_MaxShakeValueX = 0;
        m_MaxShakeValueY = 0;
        m_ShakeTime = 0;
        m_ShakeInterval = 0;
        // Zero amplitudes make UpdateShake return early, and a zero m_MaxShakeTime ends any later
        // update.
        m_MaxShakeTime = 0;
    }

    //摄像机调整
    public void AdjustCamera()
    {
        m_Trans.localPosition = AdjustPos(m_target.localPosition);
    }
    //立马聚焦目标，无动画
    public void AdjustCamera(GameObject target)
    {
        m_target = target.transform;
        m_Trans.localPosition = AdjustPos(m_target.localPosition);
    }

    Vector3 AdjustPos(Vector3 pos)
    {
        // Half-extents of the view. Clamping by them keeps the view's edges inside m_Min and
        // m_Max. For example, size 5 and aspect 2 give a half width of 10, so x is kept in [10,40]
        // for an area from 0 to 50.
        m_cameraX = m_Camera.aspect * m_Camera.orthographicSize;
        m_cameraY = m_Camera.orthographicSize;
        pos.x = Mathf.Clamp(pos.x, m_Min.x + m_cameraX, m_Max.x - m_cameraX);
        pos.y = Mathf.Clamp(pos.y, m_Min.y + m_cameraY, m_Max.y - m_cameraY);
        pos.z = m_OffestZ;
        return pos;
    }

    Transform cachedTarget;
    void Update()
    {
        if (m_shakeDelay > 0)
        {
            m_shakeDelay -= Time.deltaTime;
            if (m_shakeDelay <= 0)
            {
                m_shakeDelay = 0;
                m_canShake = true;
            }
        }
        if (m_IsFocusing)
        {
            UpdateCameraFocus();
        }
        // With no target or a released follow, shake and rotation are not updated either.
        if (m_target == null || m_IsReleaseFollow)
            return;

        Vector3 curPos = m_Trans.localPosition;
        //获取真实位置（去掉抖动）
        if (m_canShake)
        {
            // The transform holds base plus last frame's shake, so the shake is removed first to
            // recover the base.
            curPos.y -= m_ShakeValueY;
            curPos.x -= m_ShakeValueX;
        }
        Vector3 toPos = curPos;
        // moveSpeed is the fraction of the remaining gap covered per frame: 1 snaps to the target,
        // 0.5 halves the distance each frame. Converting to Vector2 drops z, but AdjustPos sets z
        // again.
        if (m_canFollow)
        {
            var localPoint = m_target.transform.localPosition;
            Vector3 preTargetPos = new Vector2(localPoint.x, localPoint.y + verticalOffset);

            //根据真实位置再修正位置
            toPos = curPos + (AdjustPos(preTargetPos) - curPos) * moveSpeed;

        }
        m_Position = toPos;
        //抖动优先与相机的追踪模型，添加抖动使用
        if (m_canShake)
        {
            UpdateShake();
            toPos.y += m_ShakeValueY;
            toPos.x += m_ShakeValueX;
        }
        m_Trans.localPosition = toPos;
        //旋转优先级最低，添加旋转使用
        UpdateRotate();
    }


    //更新相机旋转
    void UpdateRotate()
    {
        if (m_MaxRotateValue == 0)
            return;
        Quaternion rota = Trans.localRotation;
        // Removes the previous frame's offset from the z component before applying the new one, so
        // the offsets never accumulate.
        rota.z -= m_RotateValue;
        if (m_RotateTime >= m_MaxRotateTime)
        {
            m_MaxRotateValue = 0;
            m_RotateValue = 0;
            Trans.localRotation = Quaternion.identity;
            return;
        }
        else
        {
            // One full sine cycle per interval, scaled by the stored amplitude.
            m_RotateValue = m_MaxRotateValue * Mathf.Sin((m_RotateTime / m_RotateInterval) * 2 * Mathf.PI);
            m_RotateTime += Time.deltaTime;
        }
        rota.z += m_RotateValue;
        Trans.localRotation = rota;
    }

    //更新相机抖动
    void UpdateShake()
    {
        if (m_MaxShakeValueY == 0 && m_MaxShakeValueX == 0)
            return;
        // When the duration runs out, everything is zeroed, so Update adds no offset after that.
        if (m_ShakeTime >= m_MaxShakeTime)
        {
            m_MaxShakeValueY = 0;
            m_MaxShakeValueX = 0;
            m_ShakeValueY = 0;
            m_ShakeValueX = 0;
        }
        else
        {
            // X and Y share the same phase, so the camera moves back and forth along a line in the
            // ratio valueX to valueY. For example, with interval 0.2 at t=0.05, the sine is 1 and
            // the offset is at full amplitude.
            m_ShakeValueX = m_MaxShakeValueX * Mathf.Sin((m_ShakeTime / m_ShakeInterval) * 2 * Mathf.PI);
            m_ShakeValueY = m_MaxShakeValueY * Mathf.Sin((m_ShakeTime / m_ShakeInterval) * 2 * Mathf.PI);
            m_ShakeTime += Time.deltaTime;
        }
    }
    


}
