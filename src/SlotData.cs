/*
 * Serializable slot record whose constructor sets only Attachment, leaving the name empty and
 * DefaultSkin null.
 */
using System;

[Serializable]
public struct SlotData
{
	public string SlotName;
	public string[] Attachment;
	public string[] DefaultSkin;
	
	public SlotData(string[] _attachMent)
	{
		SlotName = string.Empty;
		Attachment = _attachMent;
		DefaultSkin = null;
	}
}
