/*
 * Holds a cell's UI references, its devils CSV row and a Defined flag.
 */
using CSV;
using UnityEngine;
using UnityEngine.UI;

public class DevilCell : MonoBehaviour
{
    public Image icon, lockIcon, hook;
    public Button btn;
    public bool Defined { get; set; }
    public devils.line Data { get; set; }
}
