/// <summary>
/// Hex color strings for rich-text markup; WhiteFormat and RedFormat are string.Format templates
/// that wrap {0} in a color tag, e.g. "5" becomes &lt;color=#ff0000&gt;5&lt;/color&gt;.
/// </summary>
public static class GameColors
{
    public const string green = "#13f600";
    public const string red = "#ff0000";
    public const string gray = "#523d3d";
    public const string yellow = "#ffc600";
    public const string black = "#000000";
    public const string White = "#ffffff";
    public const string DABE7F = "#dabe7e";
    public const string F1C703 = "#f1c703";
    public const string WhiteFormat = "<color=#ffffff>{0}</color>";
    public const string RedFormat = "<color=#ff0000>{0}</color>";
}
