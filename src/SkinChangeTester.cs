/*
 * Component that also runs in edit mode and stores a target Spine skin, slot names, attachment
 * names, target attachments and a reverse flag, each chosen with Spine inspector pickers.
 */
using UnityEngine;

using Spine.Unity;

[ExecuteInEditMode]
public class SkinChangeTester : MonoBehaviour
{
    [SerializeField, SpineSkin("", "", true)]
    private string targetSkin;
    [SerializeField, SpineSlot("", "", false, true)]
    string[] slotNames;
    [SerializeField, SpineAttachment(true)]
    string[] attachmentNames;
    [SerializeField, SpineAttachment(true)]
    string[] targetAttachments;
    [SerializeField]
    private bool reverse;

    void OnEnable()
    {
        SkeletonAnimation sa = GetComponent<SkeletonAnimation>();
    }

}
