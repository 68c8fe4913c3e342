/*
 * Two-choice confirmation popup. OnGetComp caches the title and two buttons, each with a label and
 * an icon child; OnShow fills them from a ConfirmInfo and wires the Cancel button to close the box
 * and pass false to the data's callback, the Confirm button to close it and pass true. Uninit
 * removes those listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 提示弹窗
/// </summary>
public class ConfirmBox : UIBase
{
    //——————————————组件—————————————
    private Text title;
    private Button m_option1Btn;
    private Button m_option2Btn;
    private Text m_option1Txt;
    private Text m_option2Txt;
    private Image m_option1Img;
    private Image m_option2Img;
    //——————————————start—————————————
    public override void OnGetComp()
    {
        title = transform.Find("Box/Text").GetComponent<Text>();
        m_option1Btn = transform.Find("Box/Cancel").GetComponent<Button>();
        m_option2Btn = transform.Find("Box/Confirm").GetComponent<Button>();
        m_option1Txt = m_option1Btn.transform.Find("Text").GetComponent<Text>();
        m_option2Txt = m_option2Btn.transform.Find("Text").GetComponent<Text>();

        m_option1Img = m_option1Btn.transform.Find("Image").GetComponent<Image>();
        m_option2Img = m_option2Btn.transform.Find("Image").GetComponent<Image>();
    }

    public override void Init()
    {
        base.Init();
    }

    public override void Uninit()
    {
        base.Uninit();
        m_option1Btn.onClick.RemoveAllListeners();
        m_option2Btn.onClick.RemoveAllListeners();
    }

    public void OnShow(ConfirmInfo _data)
    {
        title.text = _data.title;
        // An option with null or empty text shows its icon instead of its label, so exactly one of
        // the two children is active per button.
        m_option1Img.gameObject.SetActive(string.IsNullOrEmpty(_data.option1Txt));
        m_option1Txt.text = _data.option1Txt;
        m_option1Txt.gameObject.SetActive(!string.IsNullOrEmpty(_data.option1Txt));
        m_option2Img.gameObject.SetActive(string.IsNullOrEmpty(_data.option2Txt));
        m_option2Txt.text = _data.option2Txt;
        m_option2Txt.gameObject.SetActive(!string.IsNullOrEmpty(_data.option2Txt));

        // Listeners are added on each OnShow and cleared only in Uninit, so a second OnShow with
        // no Uninit between would fire the callback twice per click.
        m_option1Btn.onClick.AddListener((() =>
        {
            Close();
            _data.cb(false);
        }));
        m_option2Btn.onClick.AddListener((() =>
        {
            Close();
            _data.cb(true);
        }));
    }
}
