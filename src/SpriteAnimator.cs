/*
 * A frame-based sprite flipbook. Start caches the SpriteRenderer and the seconds per frame derived
 * from fps. Update advances to the next sprite whenever the accumulated time exceeds that,
 * wrapping around at the end. Each time the last sprite appears, it invokes callback and, if set,
 * passes completeCmd to Recive.
 */
using UnityEngine;

public class SpriteAnimator : GameBehaviour
{
	public int fps;

	public Sprite[] sprites;

	public Cmd completeCmd;

    public System.Action<GameObject> callback;

	float rate;

	//动画片属性
	public struct Animation
	{
		public int idx;
		public float time;
		public SpriteRenderer image;

		public Animation(SpriteRenderer image)
		{
			this.idx = 0;
			this.time = 0;
			this.image = image;
		}
	}

	Animation m_Current;

	void Start () 
	{
        m_Current = new Animation(GetComponent<SpriteRenderer>());
		// An fps of 0 makes rate infinite, so the time check in Update is never true and the
		// animation never advances.
		rate = 1.0f / fps;
	}
	
	void Update () 
	{
		if (m_Current.time > rate)
		{
			// time is reset to 0 rather than reduced by rate, so leftover time is dropped and
			// playback runs slightly slower than fps.
			m_Current.time = 0;
			m_Current.idx++;
			m_Current.idx %= sprites.Length;
			m_Current.image.sprite = sprites[m_Current.idx];

			// idx is incremented before this check, so the end event fires once per cycle. With a
			// single sprite, it fires on every frame step.
			if (m_Current.idx == sprites.Length - 1)
			{
                if(callback != null)
                {
                    callback(gameObject);
                }
				if (completeCmd != Cmd.NONE)
				{
					Recive(completeCmd);
				}
			}
		}
		m_Current.time += Time.deltaTime;
	}
}
