/*
 * Shows one line of dialogue with the speaker's name and switches the layout between an NPC with a
 * loaded portrait and the fixed player picture. After a set time it closes itself and runs the
 * callback. OnGetComp must have cached the widgets before OnShow is called.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
public class StoryUI : UIBase
{
    private Text m_content;
    private Text m_name;
    private Image m_npcPic;
    private GameObject m_playerPic;

    private RectTransform m_nameObj;

    /// <summary>
    /// NPC lines put the text on the left and the name box on the right; player lines swap the two
    /// sides.
    /// </summary>
    private Vector2 contentNpcPos = new Vector2(-205.6f, -276.6f);
    private Vector2 nameNpcPos = new Vector2(160.1f, -172.1f);

    private Vector2 contentPlayerPos = new Vector2(274.0f, -276.6f);
    private Vector2 namePlayerPos = new Vector2(-136.5f, -172.1f);

    public override void OnGetComp()
    {
        m_content = transform.Find("content").GetComponent<Text>();
        m_name = transform.Find("name/Text").GetComponent<Text>();
        m_npcPic = transform.Find("portrait").GetComponent<Image>();
        m_playerPic = transform.Find("player").gameObject;
        m_nameObj = transform.Find("name").GetComponent<RectTransform>();
    }

    public override void Init()
    {
        base.Init();
    }

    public override void Uninit()
    {
        base.Uninit();
    }


	//_pic 说话角色头像   _name 出现的角色名 _duration 显示的时间 _npc是否是npc说话    _cb回调
    public void OnShow(String _content, String _name, string _pic, float _duration, bool _npc, Action _cb)
    {
        m_content.text = _content;
        m_name.text = _name;
        m_playerPic.SetActive(!_npc);
        m_npcPic.gameObject.SetActive(_npc);

        if (_npc)
        {
            // Only NPC portraits are loaded, found by _pic under the name portrait. The player
            // picture is left unchanged.
            m_npcPic.sprite = IconManager.GetSpriteByImgNameAB("portrait", _pic);
        }

        m_content.rectTransform.localPosition = _npc ? contentNpcPos : contentPlayerPos;
        m_nameObj.localPosition = _npc ? nameNpcPos : namePlayerPos;

        // The timer fires once after _duration seconds. AddTo ties the subscription to this
        // GameObject, so if the object is destroyed first, neither Close nor the callback runs.
        Observable.Timer(TimeSpan.FromSeconds(_duration)).Subscribe(s =>
        {
            Close(20f);
           if (_cb!=null)
           {
               _cb();
           }
        }
        ).AddTo(gameObject);
    }

}
