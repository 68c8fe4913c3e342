/// <summary>
/// Skin id plus a default flag that is true unless given.
/// </summary>
public struct SkinData
{
	public string SkinID;
	public bool IsDefault;

	public SkinData(string _id, bool _isDefault = true)
	{
		SkinID = _id;
		IsDefault = _isDefault;
	}
}
