/*
 * Makes the game's effects from their prefabs (UI/<name>), under the UI root's Main layer.
 */
using UnityEngine;

public class GameAssetsPool
{
    private static GameAssetsPool mInstance;

    public static GameAssetsPool Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new GameAssetsPool();
            }
            return mInstance;
        }
    }

    public DestroySelf GetEffect(string name)
    {
        GameObject prefab = SharedAsset.Instance.LoadSpritePrefabObj(name);
        GameObject go = Object.Instantiate(prefab, UIRootMgr.Instance.MainRoot);
        return go.GetComponent<DestroySelf>();
    }
}
