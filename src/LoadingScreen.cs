/*
 * Loading screen that shows one of two backgrounds chosen at random, a tip, and a progress bar
 * with percent text, and animates a row of dots. Init stops the GameManager's audio and resets the
 * dot state. It then starts the dot animation after 0.2 s through a timer that is disposed along
 * with this object.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class LoadingScreen : UIBase
{
    public GameObject[] bgs;
    public GameObject[] dots;
    public Text tipsText;
    public Image progressBar;
    public Text progressText;

    [SerializeField, Multiline] string[] tipses;

    GameObject showBg;

    private bool startDot = false;
    private float timer = 0;
    private int curDotIndex = -1;
    private const float timerDelta = 0.2f;

    public void ShowTips(string text = null)
    {
        // A null argument picks a random entry of tipses; the int Random.Range excludes its max,
        // so every index can come up, and with an empty array index 0 is out of range.
        tipsText.text = text == null ? tipses[Random.Range(0, tipses.Length)] : text;
    }

    public void SetProgress(float value)
    {
        progressBar.fillAmount = value;
        // Rounds up, so 0.001 shows 1% and 0.991 shows 100%.
        progressText.text = $"{Mathf.CeilToInt(value * 100)}%";
    }

    public override void Init()
    {
        base.Init();

        GameManager.Instance.GetComponent<AudioSource>().Stop();

        // Range(0, 100) yields 0 to 99, so each of the first two backgrounds has an even chance.
        showBg = Random.Range(0, 100) >= 50 ? bgs[0] : bgs[1];
        showBg.SetActive(true);

        startDot = false;
        timer = 0;
        curDotIndex = -1;

        for (int i = 0; i < dots.Length; i++)
        {
            dots[i].SetActive(false);
        }
        
        Observable.Timer(TimeSpan.FromSeconds(0.2f)).Subscribe(_ =>
        {
            startDot = true;
        }).AddTo(gameObject);
    }

    public override void Uninit()
    {
        base.Uninit();
        showBg.SetActive(false);
    }

    private void Update()
    {
        if (startDot)
        {
            timer += Time.deltaTime;
            // Every 0.2 s one more dot appears. Once all are shown, the next tick hides them all
            // and resets to -1, so with 3 dots a cycle is three showing steps plus one blank step.
            if (timer >= timerDelta)
            {
                timer = 0;
                curDotIndex += 1;

                if (curDotIndex >= dots.Length)
                {
                    for (int i = 0; i < dots.Length; i++)
                    {
                        dots[i].SetActive(false);
                    }
                    curDotIndex = -1;
                }
                else
                {
                    dots[curDotIndex].SetActive(true);
                }
            }
        }
    }

}
