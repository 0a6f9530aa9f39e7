/*
 * Loads the game's shared assets by name through the asset loader: sprite atlases (prefabs with a
 * SpritePrefab), textures and sprites of parts, and assets of a bundle. The bundle of a kind is
 * the folder that BundleDictName names.
 */
using UnityEngine;

public enum BundleType
{
    PartBundle = 0,     //部件
    IllegalText,        //非法字库
}

public static class BundleTypeExtension
{
    public static string BundleDictName(this BundleType type)
    {
        switch (type)
        {
            case BundleType.PartBundle:
                return "Part/";
            case BundleType.IllegalText:
                return "Text/";
        }
        return string.Empty;
    }
}

public class SharedAsset
{
    private static SharedAsset mInstance;

    public static SharedAsset Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new SharedAsset();
            }
            return mInstance;
        }
    }

    private readonly IAssetLoader mLoader = new TResourcesLoader();

    /// <summary>A sprite atlas: a prefab whose SpritePrefab gives the sprites.</summary>
    public GameObject LoadSpritePrefabObj(string name)
    {
        return (GameObject)mLoader.LoadAssetSync("UI/", name).Asset;
    }

    /// <summary>A sprite or texture of a part (an icon, a figure).</summary>
    public T LoadSpritePart<T>(string name) where T : Object
    {
        return (T)mLoader.LoadAssetSync("Part/", name, typeof(T)).Asset;
    }

    public T LoadObjNoRelease<T>(string name) where T : Object
    {
        return (T)mLoader.LoadAssetSync(string.Empty, name, typeof(T)).Asset;
    }

    /// <summary>An asset of a bundle; the bundle's folder is the part of its name before the last '/'.</summary>
    public Object LoadAssetSync(string bundleName, string assetName)
    {
        return mLoader.LoadAssetSync(bundleName, assetName).Asset;
    }

    /// <summary>A text asset of a bundle kind; its handle is released right after it is read.</summary>
    public Object LoadAssetSyncObj_ImmediateRelease(BundleType type, string assetName)
    {
        TLoader loader = mLoader.LoadAssetSync(type.BundleDictName(), assetName, typeof(TextAsset));
        Object asset = loader.Asset;
        loader.Release();
        return asset;
    }
}
