/// <summary>
/// 富文本颜色, 数字格式, 资产消耗与获得
/// </summary>
public static class CustomExtends
{
    /// <summary>
    /// Wraps the text in a rich-text colour tag: "a".uiToColor("#ff0000") = "&lt;color=#ff0000&gt;a&lt;/color&gt;".
    /// </summary>
    public static string uiToColor(this string text, string hex)
    {
        if (!hex.StartsWith("#"))
        {
            hex = "#" + hex;
        }
        return string.Format("<color={0}>{1}</color>", hex, text);
    }

    /// <summary>
    /// Thousands separated: 1234567 = "1,234,567".
    /// </summary>
    public static string GetNumFormat(int num)
    {
        return num.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Whether the bag holds at least the asset's amount.
    /// </summary>
    public static bool CheckCost(AssetPair cost)
    {
        var item = GameUtils.GetModule<ItemManager>().GetItemEntity(cost.type);
        return item != null && item.Count >= cost.value;
    }

    public static void DoCost(AssetPair cost)
    {
        var item = GameUtils.GetModule<ItemManager>().GetItemEntity(cost.type);
        if (item != null)
        {
            item.Count -= cost.value;
        }
        GameUtils.BattleUi.RefreshCurrency();
    }

    public static void DoRecive(AssetPair recive)
    {
        // Asset ids are the enum value plus one (see ItemManager.GetItemEntity(AssetType)).
        GameUtils.GetModule<ItemManager>().AddItemCount((int)recive.type + 1, recive.value);
        GameUtils.BattleUi.RefreshCurrency();
    }

    public static void ExChange(ref int a, ref int b)
    {
        int temp = a;
        a = b;
        b = temp;
    }
}
