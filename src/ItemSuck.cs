/*
 * Once Init is called, pulls the object toward a target transform at speed units per second and
 * runs the arrive callback once when within 0.1 units.
 */
using System;
using UnityEngine;

public class ItemSuck : MonoBehaviour
{
    [SerializeField]
    private float speed;
    private Transform m_suckObj;
    private bool m_move;
    private Action m_arriveAct;

    public void Init(Transform _suckObj, Action _arriveAct)
    {
        this.m_suckObj = _suckObj;
        this.m_arriveAct = _arriveAct;
        this.m_move = true;
    }

    private void Update()
    {
        if (m_move)
        {
            transform.position = Vector3.MoveTowards(transform.position, m_suckObj.position, speed * Time.deltaTime);
            // Distance is measured in 2D, so a gap in z does not delay arrival.
            if (Vector2.Distance(transform.position, m_suckObj.position) <= 0.1f)
            {
                m_move = false;
                if (m_arriveAct != null)
                {
                    m_arriveAct();
                }
            }
        }
    }
}
