/*
 * Shows a floating tip. Each ShowTips call copies the item template under this UI, slides the copy
 * from the origin marker to the target marker, holds it for one second, slides it back and
 * destroys it. The first slide runs on unscaled time through SetUpdate(true). Each call runs on
 * its own, so several tips can be on screen at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TipsUI : UIBase
{
    public GameObject item;

    RectTransform originPos;
    RectTransform toPos;

    public override void OnGetComp()
    {
        base.OnGetComp();
        originPos = transform.Find("originPos").GetComponent<RectTransform>();
        toPos = transform.Find("toPos").GetComponent<RectTransform>();
    }
    public override void Init()
    {
        base.Init();
    }

    public override void Uninit()
    {
        base.Uninit();
    }

    public void ShowTips(string tips)
    {
        StartCoroutine(Show(tips));
    }

    IEnumerator Show(string tips)
    {
        var go = Instantiate(item);
        go.transform.SetParent(transform);
        go.transform.localScale = Vector3.one;
        go.transform.setLocalPosZ(0);


        RectTransform trans = go.GetComponent<RectTransform>();
        trans.anchoredPosition = originPos.localPosition;
        go.SetActive(true);

        var t = go.GetComponentInChildren<Text>();
        t.text = tips;

        trans.DOLocalMove(toPos.localPosition, 0.6f).OnComplete(() =>
        {
            Timer.TimerProc timerProc = new Timer.TimerProc();
            // timerProc is reassigned to the handle that Add returns before the callback runs, so
            // Remove receives that entry.
            timerProc = Timer.Instance.Add(1f, 0, () =>
            {
                trans.DOLocalMove(originPos.localPosition, 0.6f).OnComplete(() =>
                {
                    go.transform.SetParent(null);
                    // The tip is unparented and destroyed only after the slide back completes.
                    UnityEngine.Object.Destroy(go);
                    Timer.Instance.Remove(timerProc);
                });
            });
        }).SetUpdate(true);

        // The coroutine waits only 0.35 seconds after starting the slide; the tip's lifetime is
        // driven by the tween and timer callbacks, not by this wait.
        yield return new WaitForSeconds(0.35f);
    }
}
