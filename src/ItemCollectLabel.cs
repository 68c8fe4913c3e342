/*
 * Base for pickup labels that run a two-phase timer. DoShow arms the timer and calls the
 * subclass's InitSet. Update counts down showTime and calls DoFinishTween, then counts down
 * outTime and calls ShowFinish, which runs FinishSet and showOffAct. Labels whose index is at
 * least keepAmount are destroyed destroyTime seconds later through DestroyAsset; lower indices are
 * kept, and Showable reports them free once displaying ends.
 */
using System;
using UnityEngine;

public class ItemCollectLabel : MonoBehaviour
{
    protected bool displaying;  // true or false to the label showable
    protected bool showing;
    protected float showTimer;
    protected float outTimer;
    protected DestroyAsset destroyAsset;
    protected Action finishAct;   // destory label callback
    protected Action showOffAct;  // showing tween finished callback

    protected int index = -1;   // the current label index
    protected int keepAmount = 1;
    protected float showTime = 1f; // the label showing timer
    protected float outTime = 1f;  // the label fading out timer
    protected float destroyTime = 5f;

    public void DoShow(int _id, int _index, float _showTime, float _outTime, Action _finshAct, Action _showOffAct, int _count, int _keepAmount)
    {
        this.index = _index;
        this.keepAmount = _keepAmount;
        this.showOffAct = _showOffAct;
        this.finishAct = _finshAct;
        this.showTime = _showTime;
        this.showTimer = showTime;
        this.outTime = _outTime;
        this.outTimer = outTime;
        this.displaying = true;
        this.showing = true;
        this.InitSet(_id, _count);
        // Reusing a label at or above keepAmount cancels the destroy still pending from its last
        // showing; the same test in ShowFinish relies on destroyAsset having been set here.
        if (index >= keepAmount)
        {
            destroyAsset = gameObject.GetSafeComponent<DestroyAsset>();
            destroyAsset.StopDestroy();
        }
    }

    // to check the label whether showable
    public bool Showable()
    {
        return !displaying;
    }

    public void StopShow()
    {
        // Only the show phase is cut short; the next Update starts the fade, which still runs for
        // the full outTime.
        showTimer = 0f;
    }

    /// <summary>
    /// finish showing time
    /// </summary>
    private void ShowFinish()
    {
        this.FinishSet();
        if (showOffAct != null)
        {
            showOffAct();
        }
        if (index >= keepAmount)
        {
            destroyAsset.Destroy(destroyTime, finishAct);
        }
    }

    protected virtual void SetInitPos()
    {

    }

    protected virtual void InitSet(int _id, int _count = 0)
    {

        if (transform == null)
        {
            return;
        }
    }

    protected virtual void FinishSet()
    {

    }

    protected virtual void DoFinishTween()
    {

    }

    protected virtual void Update()
    {
        // With showTime 1 and outTime 1, a label is shown for about one second and then fades for
        // about one more.
        if (displaying)
        {
            if (showing)
            {
                showTimer -= Time.deltaTime;
                if (showTimer <= 0f)
                {
                    showTimer = 0f;
                    showing = false;
                    DoFinishTween();
                }
            }
            else
            {
                outTimer -= Time.deltaTime;
                if (outTimer <= 0f)
                {
                    outTimer = 0f;
                    displaying = false;
                    ShowFinish();
                }
            }
        }
    }
}
