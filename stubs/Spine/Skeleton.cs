// Stand-in for the Spine runtime (Spine): Skeleton, SkeletonData, Skin, Slot, Bone, Attachment. No data is loaded: lists start empty.
using System.Collections.Generic;

namespace Spine
{
    public class Attachment
    {
        public string Name { get; private set; }

        public Attachment(string name)
        {
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class Skin
    {
        private readonly Dictionary<KeyValuePair<int, string>, Attachment> attachments = new Dictionary<KeyValuePair<int, string>, Attachment>();

        public string Name { get; private set; }

        public Skin(string name)
        {
            Name = name;
        }

        public void SetAttachment(int slotIndex, string name, Attachment attachment)
        {
            attachments[new KeyValuePair<int, string>(slotIndex, name)] = attachment;
        }

        public Attachment GetAttachment(int slotIndex, string name)
        {
            Attachment attachment;
            attachments.TryGetValue(new KeyValuePair<int, string>(slotIndex, name), out attachment);
            return attachment;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class BoneData
    {
        public string Name { get; private set; }
        public BoneData Parent { get; private set; }

        public BoneData(string name, BoneData parent)
        {
            Name = name;
            Parent = parent;
        }
    }

    public class SlotData
    {
        public string Name { get; private set; }
        public BoneData BoneData { get; private set; }
        public string AttachmentName { get; set; }

        public SlotData(string name, BoneData boneData)
        {
            Name = name;
            BoneData = boneData;
        }
    }

    public class SkeletonData
    {
        public string Name { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public List<BoneData> Bones = new List<BoneData>();
        public List<SlotData> Slots = new List<SlotData>();
        public List<Skin> Skins = new List<Skin>();
        public List<Animation> Animations = new List<Animation>();
        public Skin DefaultSkin { get; set; }

        public Animation FindAnimation(string animationName)
        {
            foreach (Animation animation in Animations)
                if (animation.Name == animationName)
                    return animation;
            return null;
        }

        public Skin FindSkin(string skinName)
        {
            foreach (Skin skin in Skins)
                if (skin.Name == skinName)
                    return skin;
            return null;
        }
    }

    public class Bone
    {
        public BoneData Data { get; private set; }
        public Bone Parent { get; private set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Rotation { get; set; }
        /// <summary>
        /// These are plain values in this stub: nothing derives them from X, Y, Rotation and the
        /// parent, as the runtime's world-transform update does.
        /// </summary>
        public float WorldX { get; set; }
        public float WorldY { get; set; }

        public Bone(BoneData data, Bone parent)
        {
            Data = data;
            Parent = parent;
        }

        public override string ToString()
        {
            return Data.Name;
        }
    }

    public class Slot
    {
        public SlotData Data { get; private set; }
        public Bone Bone { get; private set; }
        public Attachment Attachment { get; set; }
        public float R = 1f, G = 1f, B = 1f, A = 1f;

        /// <summary>
        /// Unlike the Spine runtime, which poses a new slot from its data, this stub does not apply
        /// the attachment named by SlotData.AttachmentName, so Attachment starts null.
        /// </summary>
        public Slot(SlotData data, Bone bone)
        {
            Data = data;
            Bone = bone;
        }

        public override string ToString()
        {
            return Data.Name;
        }
    }

    public class Skeleton
    {
        public SkeletonData Data { get; private set; }
        public List<Bone> Bones = new List<Bone>();
        public List<Slot> Slots = new List<Slot>();
        public Skin Skin { get; private set; }
        public bool FlipX { get; set; }
        public float R = 1f, G = 1f, B = 1f, A = 1f;

        public Skeleton(SkeletonData data)
        {
            Data = data;
            foreach (BoneData boneData in data.Bones)
            {
                Bone parent = boneData.Parent == null ? null : FindBone(boneData.Parent.Name);
                Bones.Add(new Bone(boneData, parent));
            }
            foreach (SlotData slotData in data.Slots)
                Slots.Add(new Slot(slotData, slotData.BoneData == null ? null : FindBone(slotData.BoneData.Name)));
        }

        public Bone FindBone(string boneName)
        {
            foreach (Bone bone in Bones)
                if (bone.Data.Name == boneName)
                    return bone;
            return null;
        }

        public Slot FindSlot(string slotName)
        {
            foreach (Slot slot in Slots)
                if (slot.Data.Name == slotName)
                    return slot;
            return null;
        }

        // A skin name the data does not know yet is added to it (there is no skeleton data).
        public void SetSkin(string skinName)
        {
            // Unlike the Spine runtime, which throws ArgumentException for a skin name it cannot
            // find, an unknown name never fails in this stub.
            Skin skin = Data.FindSkin(skinName);
            if (skin == null)
            {
                skin = new Skin(skinName);
                Data.Skins.Add(skin);
            }
            SetSkin(skin);
        }

        public void SetSkin(Skin newSkin)
        {
            // Only stores the skin; the Spine runtime also swaps in the new skin's attachments on
            // the slots (or the setup-pose ones when no skin was set), which this stub leaves
            // untouched.
            Skin = newSkin;
        }

        public Attachment GetAttachment(string slotName, string attachmentName)
        {
            int slotIndex = Slots.FindIndex(s => s.Data.Name == slotName);
            if (slotIndex < 0)
                return null;
            Attachment attachment = Skin == null ? null : Skin.GetAttachment(slotIndex, attachmentName);
            if (attachment == null && Data.DefaultSkin != null)
                attachment = Data.DefaultSkin.GetAttachment(slotIndex, attachmentName);
            return attachment;
        }

        public void SetAttachment(string slotName, string attachmentName)
        {
            Slot slot = FindSlot(slotName);
            if (slot == null)
                throw new System.Exception("Slot not found: " + slotName);
            if (attachmentName == null)
            {
                slot.Attachment = null;
                return;
            }
            Attachment attachment = GetAttachment(slotName, attachmentName);
            if (attachment == null)
                throw new System.Exception("Attachment not found: " + attachmentName + ", for slot: " + slotName);
            slot.Attachment = attachment;
        }
    }
}
