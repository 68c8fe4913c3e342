using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the pickup popups (equipment, skill, magic, sprite, blueprint). The popup scales in on
/// open, then calls animationEnd; picking up adds the item and runs the pickup callback.
/// </summary>
public class PopBase : UIBase
{
    public Button closeBtn;
    public Action closeCb;
    public Action animationEnd;

    protected CSV.item.line itemData;

    private Action m_pickupCb;

    public override void OnGetComp()
    {
        base.OnGetComp();
        if (closeBtn != null)
        {
            closeBtn.onClick.AddListener(() => Close(true));
        }
    }

    public override void Init()
    {
        base.Init();
        transform.localScale = Vector3.zero;
        transform.DOScale(1f, 0.2f).OnComplete(() =>
        {
            if (animationEnd != null)
            {
                animationEnd();
            }
        });
    }

    public virtual void SetData(object _data, Action _cb = null)
    {
        m_pickupCb = _cb;
    }

    public virtual void OnPickup()
    {
        GameUtils.GetModule<ItemManager>().AddGeneralItem(itemData);
        if (m_pickupCb != null)
        {
            m_pickupCb();
        }
        Close(true);
    }

    public void Close(bool _callBack)
    {
        Close();
        if (_callBack && closeCb != null)
        {
            closeCb();
        }
    }
}
