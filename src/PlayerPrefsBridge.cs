/*
 * The client's copy of the player's data, filled by MessageBridge from the server's replies and
 * snapshots: the role (PlayerData), the login it came through, and the accessors of each part of
 * the game. A window that shows snapshot data registers a handler for its snapshot kind; the
 * handlers run after the snapshot is applied.
 */
using System;
using System.Collections.Generic;

public partial class PlayerPrefsBridge
{
    private static PlayerPrefsBridge mInstance;

    public static PlayerPrefsBridge Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new PlayerPrefsBridge();
            }
            return mInstance;
        }
    }

    private readonly Dictionary<PrefsSnapShotEventType, Action> mSnapShotHandlers = new Dictionary<PrefsSnapShotEventType, Action>();

    public GamePlayer PlayerData = new GamePlayer();
    public string PlayerAccount = string.Empty;
    public string PlayerPassportAccount = string.Empty;
    public long PassPortId;
    public string CurServerId = string.Empty;
    /// <summary>The goods in the role's bag, each with its count in CurNum, in bag order.</summary>
    public List<Item> ItemList = new List<Item>();

    public void RegisterSnapShotHandler(PrefsSnapShotEventType type, Action handler)
    {
        Action cur;
        mSnapShotHandlers.TryGetValue(type, out cur);
        mSnapShotHandlers[type] = cur + handler;
    }

    public void RemoveSnapShotHandler(PrefsSnapShotEventType type, Action handler)
    {
        Action cur;
        if (mSnapShotHandlers.TryGetValue(type, out cur))
        {
            mSnapShotHandlers[type] = cur - handler;
        }
    }

    /// <summary>Runs the handlers of a snapshot kind; MessageBridge calls it after applying one.</summary>
    public void OnSnapShot(PrefsSnapShotEventType type)
    {
        Action cur;
        if (mSnapShotHandlers.TryGetValue(type, out cur) && cur != null)
        {
            cur();
        }
    }

    public void SetItems(List<NetSnapshotItem> items)
    {
        ItemList = new List<Item>();
        items.Sort((a, b) => a.Pos.CompareTo(b.Pos));
        foreach (NetSnapshotItem snap in items)
        {
            Item item = Item.ItemFetcher.GetItemByCopy(snap.Idx);
            if (item != null)
            {
                item.CurNum = snap.Num;
                ItemList.Add(item);
            }
        }
    }

    /// <summary>Forgets the role and its data, as when the player leaves the game.</summary>
    public void Clear()
    {
        PlayerData = new GamePlayer();
        ItemList = new List<Item>();
        ActivityData = new ActivityAccessor();
        LevelLimitAccessor = new LevelLimitAccessor();
        GodhoodAccessor = new GodhoodAccessor();
        CompensateAccessor = new CompensateAccessor();
        RaceAccessor = new RaceAccessor();
        ChildDevelopAccessor = new ChildDevelopAccessor();
        ChildTowerAccessor = new ChildTowerAccessor();
        DailyRefreshTime = 0;
        ClearWorld();
        ClearAvatar();
    }
}
