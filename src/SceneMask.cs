/*
 * SceneMaskItem registers with its scene's SceneMask on enable and unregisters on disable, using
 * its own s field or else GameUtils.Scene. Each frame SceneMask passes the item count and one
 * Vector4 per item to its sprite's material. The x and y of each vector are shifted by the item's
 * position relative to the mask, divided by the mask size. Static items get that shift once at
 * registration; moving items get it recomputed every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneMaskItem : MonoBehaviour
{
	public Vector4 sceneMaskInfo;
	public bool isStatic = true;

	public GameScene s;

	void OnEnable ()
	{
		GameScene scene = s != null ? s : GameUtils.Scene;
		if (scene != null && scene.sceneMask != null)
			scene.sceneMask.AddMask(this);
	}

	void OnDisable()
	{
		GameScene scene = s != null ? s : GameUtils.Scene;
		if (scene != null && scene.sceneMask != null)
			scene.sceneMask.RemoveMask(this);
	}
}

public class SceneMask : MonoBehaviour
{
	[Serializable]
	public struct MaskInfo
	{
		public Vector4 info;
		public Transform trans;
	}

	public SpriteRenderer sp;

	private Vector2 size;

	private List<SceneMaskItem> maskItems = new List<SceneMaskItem>();
	void Awake()
	{
		// Works on a per-instance copy of the material so the shader values set here do not change
		// other sprites using the same material.
		sp.material = new Material(sp.material);
		// Mask size is the sprite's pixel rect divided by 100 and multiplied by the local scale;
		// for example, 1024 px at scale 2 gives 20.48.
		size = new Vector2(transform.localScale.x * sp.sprite.rect.width / 100 , transform.localScale.y * sp.sprite.rect.height / 100);
	}

	public void AddMask(SceneMaskItem item)
	{
		// A static item's offset is added directly into its own sceneMaskInfo; RemoveMask takes it
		// out again, so a re-enabled item is not shifted twice.
		if (item.isStatic)
		{
			Vector3 pos = item.transform.position - transform.position;
			item.sceneMaskInfo.x += pos.x / size.x;
			item.sceneMaskInfo.y += pos.y / size.y;
		}
		maskItems.Add(item);
	}

	public void RemoveMask(SceneMaskItem item)
	{
		if (maskItems.Remove(item) && item.isStatic)
		{
			Vector3 pos = item.transform.position - transform.position;
			item.sceneMaskInfo.x -= pos.x / size.x;
			item.sceneMaskInfo.y -= pos.y / size.y;
		}
	}

	void Update()
	{
		sp.material.SetInt("_MaskCount", maskItems.Count);
		// When the list empties, only _MaskCount (0) is sent and the previous array is left on the
		// material.
		if (maskItems.Count > 0)
		{
			Vector4[] vals = new Vector4[maskItems.Count];
			for (int i = 0; i < maskItems.Count; i++)
			{
				vals[i] = maskItems[i].sceneMaskInfo;
				if (!maskItems[i].isStatic)
				{
					Vector3 pos = maskItems[i].transform.position - transform.position;
					vals[i].x += pos.x / size.x;
					vals[i].y += pos.y / size.y;
				}
			}
			sp.material.SetVectorArray("_Masks", vals);
		} 
	}
}
