using CSV;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Devil souls: one DevilCell per devils row, cloned from the template cell, showing its icon, the
/// lock while it is not unlocked and the hook once it is learned. Clicking an unlocked cell learns
/// that devil while DevilManager.CheckLimit allows.
/// </summary>
public class DevilUI : UIBase
{
    public Button m_closeBtn;
    public Transform m_content;
    public DevilCell m_cell;
    private List<DevilCell> m_cells = new List<DevilCell>();

    public override void OnGetComp()
    {
        foreach (string id in devils.Instance().Datadic.Keys)
        {
            DevilCell cell = Instantiate(m_cell, m_content);
            cell.gameObject.SetActive(true);
            cell.Data = devils.getline(id);
            cell.icon.sprite = IconManager.GetSpriteByAtlas(GlobalConfig.Atlas_Icon_Devil, cell.Data.icon);
            m_cells.Add(cell);
        }
    }

    public override void Init()
    {
        base.Init();
        RegisterAllMessages();
        for (int i = 0; i < m_cells.Count; i++)
        {
            RefreshCell(m_cells[i]);
        }
    }

    public override void Uninit()
    {
        base.Uninit();
        UnregisterAllMessages();
    }

    private void RegisterAllMessages()
    {
        m_closeBtn.AddListenerPlayAudio(() =>
        {
            Close(20f);
        });
        foreach (DevilCell cell in m_cells)
        {
            cell.btn.AddListenerPlayAudio(() =>
            {
                OnClickCell(cell);
            });
        }
    }

    private void UnregisterAllMessages()
    {
        m_closeBtn.onClick.RemoveAllListeners();
        foreach (DevilCell cell in m_cells)
        {
            cell.btn.onClick.RemoveAllListeners();
        }
    }

    private void RefreshCell(DevilCell cell)
    {
        // A devil never unlocked has no saved data.
        DevilData data = GameUtils.GetModule<DevilManager>().GetData(cell.Data.id);
        cell.lockIcon.gameObject.SetActive(data == null || !data.Unlocked);
        cell.hook.gameObject.SetActive(data != null && data.Learned);
    }

    private void OnClickCell(DevilCell cell)
    {
        DevilData data = GameUtils.GetModule<DevilManager>().GetData(cell.Data.id);
        if (data == null || !data.Unlocked)
        {
            return;
        }
        if (GameUtils.GetModule<DevilManager>().CheckLimit())
        {
            GameUtils.GetModule<DevilManager>().Learn(cell.Data.id);
            RefreshCell(cell);
        }
        else
        {
            GameUtils.ShowTips("恶魔之魂已达上限");
        }
    }
}
