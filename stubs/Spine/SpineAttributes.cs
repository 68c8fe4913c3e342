// Stand-in for the Spine Unity runtime (Spine.Unity): the inspector picker attributes (they only mark fields).
using System;

namespace Spine.Unity
{
    public abstract class SpineAttributeBase : Attribute
    {
        public string startsWith = "";
        public string dataField = "";
        public bool includeNone = true;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : SpineAttributeBase
    {
        public SpineAnimation(string startsWith = "", string dataField = "", bool includeNone = true)
        {
            this.startsWith = startsWith;
            this.dataField = dataField;
            this.includeNone = includeNone;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineEvent : SpineAttributeBase
    {
        public SpineEvent(string startsWith = "", string dataField = "", bool includeNone = true)
        {
            this.startsWith = startsWith;
            this.dataField = dataField;
            this.includeNone = includeNone;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineSkin : SpineAttributeBase
    {
        public SpineSkin(string startsWith = "", string dataField = "", bool includeNone = true)
        {
            this.startsWith = startsWith;
            this.dataField = dataField;
            this.includeNone = includeNone;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineSlot : SpineAttributeBase
    {
        public bool containsBoundingBoxes;

        public SpineSlot(string startsWith = "", string dataField = "", bool containsBoundingBoxes = false, bool includeNone = true)
        {
            this.startsWith = startsWith;
            this.dataField = dataField;
            this.containsBoundingBoxes = containsBoundingBoxes;
            this.includeNone = includeNone;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAttachment : SpineAttributeBase
    {
        public bool currentSkinOnly;

        /// <summary>
        /// The Spine Unity attribute's constructor also takes further options, such as the slot and
        /// data fields; this stub takes only currentSkinOnly, so the base fields keep their
        /// defaults.
        /// </summary>
        public SpineAttachment(bool currentSkinOnly = true)
        {
            this.currentSkinOnly = currentSkinOnly;
        }
    }
}
