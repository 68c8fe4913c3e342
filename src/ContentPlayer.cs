/*
 * Shows text lines one at a time as a stacking list. Each new line types itself out, then every
 * line moves one slot along the infos table, taking that slot's position, colour and scale. Each
 * child's name holds its slot index. A line that has passed the last slot is pooled for reuse.
 * Clicking the button finishes the current typing at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class ContentPlayer : MonoBehaviour
{
    public Text temp;
    public CellInfo[] infos;
    public float moveDuration;
    public float colorDuration;
    public float scaleDuration;
    public float textSpeed;

    Queue<Text> unused;      //隐藏对象池

    [Serializable]
    public struct CellInfo//结构类型
    {
        public Vector3 pos;
        public Color color;
        public float scale;
    }

    public Vector2 defaultPos;

    void OnEnable()
    {
        unused = new Queue<Text>();
    }

	public void ShowContent (string content,float duration,Action cb) {
        if (transform.childCount > 0)
        {
            Transform first = transform.GetChild(0);
            // A child named infos.Length has passed every slot. Only the oldest child, which is
            // first, is checked. With 3 slots, a line is recycled on the fourth call.
            if (int.Parse(first.name) == infos.Length)
            {
                first.SetParent(null);
                unused.Enqueue(first.GetComponent<Text>());
            }
        }
        Text item = null;
        if (unused.Count > 0)
        {
            item = unused.Dequeue();
            // A pooled line keeps its last slot colour, so it is reset to the first slot's colour.
            item.material.color = infos[0].color;
        }
        else
        {
            item = GameObject.Instantiate<Text>(temp);
            // Each line gets its own material copy, so one line's colour tween does not change the
            // others.
            item.material = new Material(item.material);
        }
        item.gameObject.SetActive(true);
        item.transform.SetParent(transform, true);
        item.transform.localPosition = defaultPos;
        item.transform.localScale = Vector3.one;
        item.name = "0";
        item.text = string.Empty;
        // Typing takes RichTextLength / textSpeed seconds. For example, 30 characters at a speed
        // of 15 takes 2 seconds.
        var tween = item.DOText(content, (content.RichTextLength() / textSpeed)).SetEase(Ease.Linear).OnComplete(()=> { 
            for(int i=0;i<transform.childCount;i++)
            {
                var child = transform.GetChild(i);
                int index = int.Parse(child.name);
                CellInfo info = infos[index];
                child.DOScale(info.scale, scaleDuration);
                child.GetComponent<Text>().material.DOColor(info.color, colorDuration);
                child.DOLocalMove(info.pos, moveDuration);
                // A name of n means the line is sent to slot n on the next advance. Here 0 becomes
                // 1.
                child.name = (++index).ToString();
            }
            Observable.Timer(TimeSpan.FromSeconds(duration)).Subscribe(_ => { if (cb != null) cb(); ; });
        });
        // Old listeners are removed first so that a click completes only the newest tween.
        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().AddListenerPlayAudio(()=> {
            tween.Complete();
        });
    }
}
