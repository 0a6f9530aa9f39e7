/*
 * Contracts for asset loading: loaders return TLoader handles synchronously or through a callback,
 * asset users keep a list of handles to dispose, and an ITLoader can be released.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public interface IAssetLoader
{
    void Init();
    TLoader LoadAssetSync(string bundleName, string assetName);
    TLoader LoadAssetSync(string bundleName, string assetName, Type ty);
    TLoader LoadObjAsync(string bundleName, string assetName, Type ty, Action<TLoader> del);
    /// <summary>
    /// Returns an IEnumerator, so it can run as a Unity coroutine.
    /// </summary>
    IEnumerator LoadAsyncUpdate();
}

public interface IAssetUser
{
    List<TLoader> AssetLoaderList { get; set; }
    void DisposeUsedAsset();
}

public interface ITLoader
{
    void Release();
}
