/*
 * Makes a Spine skeleton blink between a tint color and white, counting frames in Update, with
 * gaps that shrink by addFrame after each full cycle. Enabling resets the counter and restores the
 * starting gap; disabling leaves the skeleton white. Flash applies the tint once without touching
 * the cycle.
 */
using Spine.Unity;
using UnityEngine;

public class DOMaterialColor : MonoBehaviour
{
    //### START PUBLIC
    public GameObject go;
    public int initFrame = 30;
    public int addFrame = 5;
    public Color Color;

    //### END PUBLIC

    private SkeletonAnimation skeletonAnimation;
    private bool isRed;

    private int curFrame;
    private int startFrame;

    //###START PROTECTED/PRIVATE

    private void Awake()
    {
        skeletonAnimation = go.GetComponent<SkeletonAnimation>();
        // Keeps the configured gap so OnEnable can restore it after Update has shortened
        // initFrame.
        startFrame = initFrame;
    }

    public void Flash()
    {
        skeletonAnimation.Skeleton.SetColor(Color);
    }

    private void OnDisable()
    {
        curFrame = 0;
        skeletonAnimation.Skeleton.SetColor(Color.white);
    }

    private void OnEnable()
    {
        isRed = true;
        curFrame = 0;
        initFrame = startFrame;
    }

    private void Update()
    {
        // A gap of exactly zero stops the blinking.
        if (initFrame == 0) return;
        curFrame++;
        if (curFrame >= initFrame)
        {
            if (isRed)
            {
                skeletonAnimation.Skeleton.SetColor(Color);
                isRed = false;
            }
            else if (!isRed)
            {
                skeletonAnimation.Skeleton.SetColor(Color.white);
                isRed = true;
                // Example: with 30 and 5 the cycles last 30, 25, 20 frames; OnEnable starts again
                // from the first gap.
                initFrame -= addFrame;
            }

            curFrame = 0;
        }
    }

    //###END PROTECTED/PRIVATE
}
