/*
 * Toggles the named child objects Yellow, Red, Dialogue and Prompt, plus a TextMesh, to show one
 * tab style at a time. Child lookups happen in Awake or lazily on the first SetState, so SetState
 * also works before Awake has run.
 */
using UnityEngine;

public class RoleTab : MonoBehaviour
{
    public int id;
    Transform _transform;//THISUI
    Transform m_Yellow;
    Transform m_Red;
    Transform m_Prompt;
    Transform m_Dialogue;
    public TextMesh m_Text;

    public TabType curtype;

    void Awake()
    {
        init();

    }

    void init()
    {
        _transform = this.transform;
        m_Yellow = _transform.Find("Yellow");
        m_Red = _transform.Find("Red");
        m_Dialogue = _transform.Find("Dialogue");
        m_Prompt = _transform.Find("Prompt");
    }

    /// <summary>
    /// Hides every part first, then enables the pieces for the requested type; Prompt shows its
    /// text without changing it, so it keeps whatever text was last set.
    /// </summary>
    public void SetState(TabType _type, string con = null)
    {
        if (!_transform)
        {
            init();
        }
        curtype = _type;
        m_Red.gameObject.SetActive(false);
        m_Dialogue.gameObject.SetActive(false);
        m_Text.gameObject.SetActive(false);
        m_Yellow.gameObject.SetActive(false);
        m_Prompt.gameObject.SetActive(false);
        switch (curtype)
        {
            case TabType.Prompt:
                m_Text.gameObject.SetActive(true);
                m_Prompt.gameObject.SetActive(true);
                break;
            case TabType.Yellow:
                m_Yellow.gameObject.SetActive(true);
                m_Text.gameObject.SetActive(true);
                m_Text.text = CustomExtends.uiToColor(con, "#ffffff");
                // Yellow and Red share one text position and colour argument; Dialogue passes
                // "#000000" and sits further left.
                m_Text.transform.localPosition = new Vector3(-0.21f, 3.23f, 0);
                break;
            case TabType.Red:
                m_Red.gameObject.SetActive(true);
                m_Text.gameObject.SetActive(true);
                m_Text.text = CustomExtends.uiToColor(con, "#ffffff");
                m_Text.transform.localPosition = new Vector3(-0.21f, 3.23f, 0);
                break;
            case TabType.Dialogue:
                m_Text.gameObject.SetActive(true);
                m_Dialogue.gameObject.SetActive(true);
                System.Text.StringBuilder sb = new System.Text.StringBuilder(con);
                //如果大于两行，前两行的文本就进一行
                if (sb.Length >= 7)
                {
                    // Splits the text into lines of six characters. The second index is 13 because
                    // the first newline shifted later characters by one, so "ABCDEFGHIJKLMNO"
                    // becomes ABCDEF, GHIJKL and MNO on three lines.
                    sb.Insert(6, "\n");
                }
                if (sb.Length >= 14)
                {
                    sb.Insert(13, "\n");
                }
                m_Text.text = CustomExtends.uiToColor(sb.ToString(), "#000000");
                m_Text.transform.localPosition = new Vector3(-0.867f, 3.23f, 0);
                break;
        }
    }

    public enum TabType { Yellow, Red, Dialogue, Prompt }
}
