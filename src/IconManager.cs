/*
 * Loads sprites either from asset bundles or from Resources atlases. Atlas sprites are cached by
 * atlas name, then by sprite name. GetItemSpriteById reads the atlas and icon fields of an item's
 * table row and resolves them through GetSpriteByAtlas, which fills the cache on first use through
 * LoadAtlasSprites. Failed lookups return null, and the bundle and item paths also log an error.
 */
using System.Collections.Generic;
using UnityEngine;

public static class IconManager
{
    public static Sprite GetSpriteByImgNameAB(string _assetBundle, string _name)
    {
        var sp = AssetBundleMgr.LoadAssetBundleObj<Sprite>(_assetBundle, _name);
        if (sp == null)
        {
            Debug.LogError("can not load " + _name);
        }
        return sp;
    }

    public static Sprite GetItemSpriteById(int _id)
    {
        var data = CSV.item.getline(_id.ToString());

        var sp = GetSpriteByAtlas(data.atlas, data.icon);
        if (sp == null)
        {
            Debug.LogError("can not load " + _id);
        }
        return sp;
    }

    /// <summary>
    /// The outer key is the atlas name and the inner key is the sprite name. An atlas with no
    /// sprites is never cached, so it is searched again on every request.
    /// </summary>
    private static Dictionary<string, Dictionary<string, object>>
        spritesDictionary = new Dictionary<string, Dictionary<string, object>>();

    public static Dictionary<string, object> LoadAtlasSprites(string _atlas)
    {
        var loadedSprites = Resources.LoadAll<Sprite>($"Atlas/{_atlas}");

        if (loadedSprites.Length <= 0)
        {
            Debug.LogError("未找到这张图集");
            return null;
        }

        Dictionary<string, object> spriteDic;
        if (!spritesDictionary.TryGetValue(_atlas, out spriteDic))
        {
            spriteDic = new Dictionary<string, object>();
            spritesDictionary.AddOrSet(_atlas, spriteDic);
        }

        for (int i = 0; i < loadedSprites.Length; i++)
        {
            spriteDic.Add(loadedSprites[i].name, loadedSprites[i]);
        }
        return spriteDic;
    }

    public static Sprite GetSpriteByAtlas(string _atlas, string _name)
    {
        Dictionary<string, object> spriteDic;
        if (!spritesDictionary.TryGetValue(_atlas, out spriteDic))
        {
            spriteDic = LoadAtlasSprites(_atlas);
        }

        // Covers both an atlas that failed to load (null) and an empty cached dictionary.
        if (spriteDic == null || spriteDic.Count <= 0)
        {
            return null;
        }

        object sp = null;
        if (spriteDic.TryGetValue(_name, out sp))
        {
            return sp as Sprite;
        }
        return null;
    }
}
