/*
 * The handle of one loaded asset: the asset, and Release to let it go.
 */
using UnityEngine;

public class TLoader : ITLoader
{
    public Object Asset { get; private set; }

    public TLoader(Object asset)
    {
        Asset = asset;
    }

    public void Release()
    {
        Asset = null;
    }
}
