/*
 * Spawns prefab attachments on Spine bones each time the avatar fires the named event during one
 * of the listed animations. Awake subscribes OnAniStart to avatar.onStart only when evtName is
 * set. Each animation start removes the previous onEvent handler through clearFunc, finds the
 * AttachInfo whose aniName matches, and subscribes a handler that calls CreateAttachment for each
 * matching event. CreateAttachment picks the Event entry with _evtIndex and reuses the instances
 * cached per prefab in _caches. StopAllEffect deactivates all of them.
 */
using System;
using System.Collections.Generic;
using Spine;
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Spine.Unity.SkeletonAnimation))]
public class AvatarAttacher : MonoBehaviour {
	public Avatar avatar;
	public AttachInfo[] attachments;

	[Spine.Unity.SpineEvent]
	public string evtName;
	private Action clearFunc;

	[Serializable]
	public struct AttachInfo {
		[Spine.Unity.SpineAnimation]
		public string aniName;
		public float delayTime;
		public Event[] events;

		[Serializable]
		public struct Attachment {
			public string boneName;
			public GameObject attachment;
			public float rotate;
		}

		[Serializable]
		public struct Event {
			public Attachment[] attachments;
		}
	}

	/// <summary>
	/// Position in the current AttachInfo.events. A fresh start resets it, a start with jumpTime
	/// keeps it, and it wraps to 0 once it reaches the event count.
	/// </summary>
	private int _evtIndex;
	/// <summary>
	/// Maps each prefab to its single spawned instance, so a prefab is instantiated once and reused
	/// afterwards.
	/// </summary>
	private Dictionary<GameObject, GameObject> _caches = new Dictionary<GameObject, GameObject>();

	void Awake() {
		if (!string.IsNullOrEmpty(evtName))
			avatar.onStart += OnAniStart;
		
	}

	void OnDestroy() {
		if (!string.IsNullOrEmpty(evtName))
			avatar.onStart -= OnAniStart;
	}

	private void OnAniStart(string aniName, bool jumpTime) {
		if (clearFunc != null) {
			clearFunc();
			clearFunc = null;
		}

		int index = Array.FindIndex(attachments, (a) => a.aniName == aniName);
		if (index != -1) {
			if (!jumpTime) {
				_evtIndex = 0;
            }
			AttachInfo attachInfo = attachments[index];
			Action<Avatar.Event> evtAction = (e) => {
					if (string.Compare (e.name, evtName, StringComparison.Ordinal) == 0) {
						// For example, with 3 events the fourth matching event finds _evtIndex at
						// 3, resets it to 0, and uses the first entry again.
						if (_evtIndex == attachInfo.events.Length)
							_evtIndex = 0;
						CreateAttachment (attachInfo);
					}
				};
			avatar.onEvent += evtAction;
			clearFunc = () => avatar.onEvent -= evtAction;
		}
	}

	void CreateAttachment(AttachInfo attachInfo) {
		AttachInfo.Event ev = attachInfo.events[_evtIndex];
		for (int i = 0; i < ev.attachments.Length; ++i) {
			var atta = ev.attachments[i];
			GameObject go;
			if (!_caches.ContainsKey(atta.attachment)) {
				Transform parent = avatar.GetOrCreateBone(atta.boneName);

				// Falls back to avatar.effectPos as the parent when GetOrCreateBone returns null.
				go = GameObject.Instantiate(atta.attachment,  parent ?? avatar.effectPos);
				_caches.Add(atta.attachment, go);
			} else {
				go = _caches[atta.attachment];
				if (!go.activeSelf)
					go.SetActive(true);
				else {
					// An instance that is already active is restarted from time zero. Its particle
					// systems take rotate as their start rotation; if it has none, its transform's
					// z rotation is set instead.
					ParticleSystem[] pss = go.GetComponentsInChildren<ParticleSystem>();
					if (pss.Length > 0) {
						for (int j = 0; j < pss.Length; ++j) {
							pss[j].Simulate(0, false, true);
							pss[j].Play();

							ParticleSystem.MainModule main = pss[j].main;
							main.startRotation = atta.rotate;
						}
					} else {
						go.transform.setRotateZ(atta.rotate);
					}
				}
			}
			go.transform.localPosition = Vector3.zero;

			// Mirrors the effect with a 180 degree Y rotation when the avatar faces left.
			if (avatar.faceDirection == FaceDirection.LEFT) {
				go.transform.setRotateY(180);
			} else {
				go.transform.setRotateY(0);
			}
		}
		_evtIndex++;
	}

	public void StopAllEffect() {
		var enumerator = _caches.GetEnumerator();
		while (enumerator.MoveNext()) {
			if (enumerator.Current.Value.activeSelf) {
				enumerator.Current.Value.SetActive(false);
			}
		}
	}
}
