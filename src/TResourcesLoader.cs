/*
 * The asset loader of AssetLoaderType.TResources: a bundle is a folder of the Resources, so an
 * asset is loaded as "<bundle folder><asset name>". Asynchronous loads are answered by the
 * LoadAsyncUpdate coroutine, one a frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TResourcesLoader : IAssetLoader
{
    private readonly Queue<KeyValuePair<TLoader, Action<TLoader>>> mAsyncQueue = new Queue<KeyValuePair<TLoader, Action<TLoader>>>();

    public void Init()
    {
        mAsyncQueue.Clear();
    }

    private static string PathOf(string bundleName, string assetName)
    {
        int slash = bundleName.LastIndexOf('/');
        return (slash >= 0 ? bundleName.Substring(0, slash + 1) : string.Empty) + assetName;
    }

    public TLoader LoadAssetSync(string bundleName, string assetName)
    {
        return LoadAssetSync(bundleName, assetName, typeof(GameObject));
    }

    public TLoader LoadAssetSync(string bundleName, string assetName, Type ty)
    {
        return new TLoader(Resources.Load(PathOf(bundleName, assetName), ty));
    }

    public TLoader LoadObjAsync(string bundleName, string assetName, Type ty, Action<TLoader> del)
    {
        TLoader loader = LoadAssetSync(bundleName, assetName, ty);
        mAsyncQueue.Enqueue(new KeyValuePair<TLoader, Action<TLoader>>(loader, del));
        return loader;
    }

    public IEnumerator LoadAsyncUpdate()
    {
        while (true)
        {
            if (mAsyncQueue.Count > 0)
            {
                KeyValuePair<TLoader, Action<TLoader>> p = mAsyncQueue.Dequeue();
                if (p.Value != null)
                {
                    p.Value(p.Key);
                }
            }
            yield return null;
        }
    }
}
