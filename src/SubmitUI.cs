/*
 * Shows a title and one text row per string. The rows are cloned from a template cell that stays
 * as child 0 of its grid. Uninit hides every child, and the close button removes its listener
 * before closing, so Init can add it again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
public class SubmitUI : UIBase
{

    public Text title;
    public Image icon;
    public GameObject cell;
    public Button closeBtn;

    Transform m_grid;


    public override void OnGetComp()
    {
        base.OnGetComp();
        m_grid = cell.transform.parent;
    }

    public override void Init()
    {
        base.Init();
        closeBtn.AddListenerPlayAudio(OnClose);
    }

    public override void Uninit()
    {
        base.Uninit();
        for (int i = 0; i < m_grid.childCount; i++)
        {
            m_grid.GetChild(i).gameObject.SetActive(false);
        }
    }


    public void SetData(Tuple<string,List<string>> _data)
    {
        title.text = _data.Item1;
        // The + 1 accounts for the template: with 3 strings and only the template in the grid,
        // childNum is 3 and three clones are added. String i then goes to child i + 1.
        int childNum = _data.Item2.Count - m_grid.childCount + 1;
        if (childNum>0)
        {
            for (int i = 0; i < childNum; i++)
            {
                GameObject go = Instantiate(cell);
                go.transform.SetParent(m_grid);
                go.transform.localScale = Vector3.one;
                go.transform.setLocalPosZ(0);
            }
        }

        for (int i = 0; i < _data.Item2.Count; i++)
        {
            m_grid.GetChild(i+1).Find("Text").GetComponent<Text>().text = _data.Item2[i];
            m_grid.GetChild(i + 1).gameObject.SetActive(true);
        }
  

    }


    private void OnClose()
    {
        closeBtn.onClick.RemoveAllListeners();
        Close(20f);
    }
}
