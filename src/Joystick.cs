/*
 * On-screen joystick that feeds the cross-platform input virtual axes "Horizontal" and "Vertical".
 * Enabling registers fresh axes in place of any with the same names, and disabling removes them.
 * Pointer down and drag move the knob toward the pointer, clamped to the background radius, and
 * set the axes to the unit direction. Pointer up restores the start positions, dims the images and
 * zeros the axes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.UI;

public class Joystick : MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IDragHandler {
    private int radius;
    public Transform bg;
    public Transform circle;

    public CanvasScaler canvasScaler;



    Vector2 m_StartPos;     //bg的起始位置
    Vector2 m_JoyStart;     //circle的起始位置

    CrossPlatformInputManager.VirtualAxis m_HorizontalVirtualAxis;
    CrossPlatformInputManager.VirtualAxis m_VerticalVirtualAxis;

    // Use this for initialization
    void Start () {

        //只需要判断x轴就可以,因为是等比例缩放
        float mScale = UIManager.UIRoot.GetComponent<CanvasScaler>().transform.localScale.x;

        // Captures the rest positions that OnPointerUp restores. The knob radius below is in
        // screen units: half the background width times the root canvas scale, so a width of 200
        // at scale 1.5 gives 150, truncated to int.
        m_StartPos = bg.position;
        m_JoyStart = circle.localPosition;

        //摇杆背景的半径  = uiscale*背景的rect的width/2 
        radius = (int)((bg.GetComponent<RectTransform>().sizeDelta.x / 2 ) * mScale );

        
    }

    void OnEnable() {
        CreateVirtualAxes();
    }

    void OnDisable() {
        //unregister the control and destroy the object
        m_HorizontalVirtualAxis.Remove();
        m_VerticalVirtualAxis.Remove();
    }

    void UpdateVirtualAxes(Vector2 value) {
        m_HorizontalVirtualAxis.Update(value.x);
        m_VerticalVirtualAxis.Update(value.y);
    }

    void CreateVirtualAxes() {
        m_HorizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis("Horizontal");
        m_VerticalVirtualAxis = new CrossPlatformInputManager.VirtualAxis("Vertical");

        // Unregistering any axis already registered under the same name lets this instance
        // register its own without a clash, for example after being re-enabled.
        if (CrossPlatformInputManager.AxisExists("Horizontal")) {
            CrossPlatformInputManager.UnRegisterVirtualAxis("Horizontal");
        }
        if (CrossPlatformInputManager.AxisExists("Vertical")) {
            CrossPlatformInputManager.UnRegisterVirtualAxis("Vertical");
        }

        CrossPlatformInputManager.RegisterVirtualAxis(m_HorizontalVirtualAxis);
        CrossPlatformInputManager.RegisterVirtualAxis(m_VerticalVirtualAxis);
    }


    void ChangeColorAlpha(float val) {

        Image[] imgs = GetComponentsInChildren<Image>();
        //不改变背景图片
        for (int i = 1; i < imgs.Length; i++) {
            Color cur = imgs[i].color;
            cur.a = val;
            imgs[i].color = cur;
        }
 
    }

    public void OnPointerUp(PointerEventData data) {

        //还原摇杆的值
        circle.localPosition = m_JoyStart;           //还原圆点的位置

        bg.position = m_StartPos;

        ChangeColorAlpha(0.7f);

        UpdateVirtualAxes(Vector2.zero);
    }

    public void OnPointerDown(PointerEventData data) {
        ChangeColorAlpha(1.0f);
        UpdateJoysitck(data);
    }

    public void OnDrag(PointerEventData data) {
        UpdateJoysitck(data);
    }

    private void UpdateJoysitck(PointerEventData data) {

        Vector3 mousePos = data.position;

        //方向向量
        Vector3 newPos = mousePos - bg.position;              //向量=终点位置 - 起点位置

        // The axes get only the direction, with length 1 (or zero when the pointer is exactly on
        // the centre), so the output does not grow with drag distance.
        UpdateVirtualAxes((Vector2)newPos.normalized);

        float dis = (Vector2.Distance(mousePos, bg.position));



        //方向向量*半径 + start

        Vector3 upldatePosition = dis > radius ?  bg.position + (-(radius) / dis * -newPos) : mousePos;

        // Beyond the radius, the knob is placed at bg plus newPos scaled by radius/dis, which is
        // on the rim. For example, with radius 100 and the pointer 250 away, it sits 100 along the
        // same direction. Inside the radius it follows the pointer.
        circle.position = upldatePosition;

    }
}
