using Spine;

/// <summary>
/// 换装工具: puts equipment art on the hero's Spine skeleton.
/// </summary>
public class SpineTool : Singleton<SpineTool>
{
    /// <summary>
    /// In the slot slotName of the hero's skeleton, each attachment name attachments[i] (the name
    /// the animations use) is pointed at the art named newAttachments[i], in the current skin (the
    /// default skin when none is set); when one of those names is the slot's setup attachment, the
    /// slot shows the new art at once. Names the skeleton does not know are skipped. isOneHandSword is true only for
    /// a one-handed sword; nothing in the game tells what it changes, so it changes nothing here.
    /// </summary>
    public void ChangeEquipSkin(string[] newAttachments, string slotName, string[] attachments, bool isOneHandSword)
    {
        Player hero = GameUtils.Hero;
        if (hero == null || newAttachments == null || attachments == null)
            return;
        Skeleton skeleton = hero.avatar.skel.Skeleton;
        int slotIndex = skeleton.Slots.FindIndex(s => s.Data.Name == slotName);
        Skin skin = skeleton.Skin ?? skeleton.Data.DefaultSkin;
        if (slotIndex < 0 || skin == null)
            return;
        Slot slot = skeleton.Slots[slotIndex];
        for (int i = 0; i < attachments.Length && i < newAttachments.Length; i++)
        {
            Attachment art = skeleton.GetAttachment(slotName, newAttachments[i]);
            if (art == null)
                continue;
            skin.SetAttachment(slotIndex, attachments[i], art);
            if (slot.Data.AttachmentName == attachments[i])
                slot.Attachment = art;
        }
    }
}
