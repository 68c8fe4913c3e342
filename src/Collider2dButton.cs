/*
 * Raises a UnityEvent click when a touch ends over this object's 2D collider. Each frame, it casts
 * a zero-length ray from the touch's world point through Camera.main.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof (Collider2D))]
public class Collider2dButton : MonoBehaviour {
	
	Collider2D m_collider;
	
	[SerializeField]
	UnityEngine.UI.Button.ButtonClickedEvent m_OnClick = new UnityEngine.UI.Button.ButtonClickedEvent();


	public UnityEngine.UI.Button.ButtonClickedEvent onClick {
		get { return this.m_OnClick; }
		set { m_OnClick = value; }
	}

	void Awake(){
		m_collider = GetComponent<Collider2D>();
	}

	void Update(){
		for(int i = 0; i < Input.touchCount; ++i)
		{
			if(Input.GetTouch(i).phase.Equals(TouchPhase.Ended))
			{
				RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position), Vector2.zero);
				// Only counts when the hit collider belongs to this transform. Several touches
				// ending over it in one frame each invoke the click.
				if (hit && hit.transform == transform) {
					if (m_OnClick != null) {
	                	m_OnClick.Invoke();
					}
				}
			}
		}
	}

}
