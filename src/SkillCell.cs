/*
 * One cell of the skill list. It shows a skill's name, icon and unlock progress, and calls back
 * with itself when clicked. It watches the data's Progress and Unlocked to update the slider, and
 * on unlock it hides the slider and clears the icon material.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class SkillCell : MonoBehaviour {
    [SerializeField]
    private Button m_button;
    [SerializeField]
    private Text m_nameTxt;
    [SerializeField]
    private Image m_icon;
    [SerializeField]
    private Slider m_progress;
    [SerializeField]
    private GameObject m_new;
    private SkillData m_data;
    private bool m_selected;
    private bool m_isNew;
    private int m_index;

    public SkillData Data { get { return m_data; } }

    public void Init(SkillData data, Action<SkillCell> cb) {
        m_data = data;
        m_nameTxt.text = data.Data.name;
        m_icon.sprite = data.Icon;
        m_icon.SetNativeSize();

        if (data.Unlocked) {
            m_progress.value = 1;
        }
        else {
            // The fraction of the material total, so 3 of 10 gives 0.3.
            m_progress.value = (float)data.Progress / data.Material.TotalNum;
        }

        UnityExtend.AddListenerPlayAudio(m_button, () => {
            cb(this);
        });

        m_new.SetActive(data.NewGet);

        // ObserveEveryValueChanged also emits the current value when subscribed, so a skill that
        // is already unlocked hides its slider at once. The subscriptions end when this GameObject
        // is destroyed.
        m_data.ObserveEveryValueChanged(d => d.Progress).Subscribe(OnProgressUpdate).AddTo(gameObject);
        m_data.ObserveEveryValueChanged(d => d.Unlocked).Subscribe(OnSkillUnlock).AddTo(gameObject);
    }

    void OnSkillUnlock(bool unlocked){
        if (unlocked){
            m_progress.gameObject.SetActive(false);
            m_icon.material = null;
        }
    }

    private void OnProgressUpdate(int progress) {
        m_progress.value = (float)progress / m_data.Material.TotalNum;
    }
}
