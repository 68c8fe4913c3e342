using CSV;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 一关结算UI
/// </summary>
public class ClearingUI : UIBase
{

}
