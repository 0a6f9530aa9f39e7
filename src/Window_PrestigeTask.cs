/*
 * The prestige tasks (历练任务), the second tab of the activity window: the tasks each faction
 * offers today and how far each is, the free refreshes each faction has left, and how many tasks
 * the role may still take today. The day's tasks are pulled from the server when they were not
 * yet, or when the day turned since (TaskNextRefreshTime).
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// OpenWindow either draws at once from the cached activity data or first pulls it; both paths end
/// in Fresh, so the panel looks the same either way.
/// </summary>
public class Window_PrestigeTask : WindowBase
{
    private ViewObj mViewObj;
    private List<PrestigeItemObj> mItemList = new List<PrestigeItemObj>();

    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        ActivityAccessor activity = PlayerPrefsBridge.Instance.ActivityData;
        // Skips the server only when the tasks were pulled before and the current timestamp is
        // still below TaskNextRefreshTime; once the clock reaches that time, the pull runs again.
        if (activity.IsInitPrestigeTask && AppTimer.CurTimeStampMsSecond < activity.TaskNextRefreshTime)
        {
            Fresh();
            return;
        }
        // Loading is switched on before the handler is registered and the request is sent, and
        // S2C_PullInfo switches it off when the reply arrives.
        UIRootMgr.Instance.IsLoading = true;
        RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullInfo);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.PrestigeTaskDailyFresh));
    }

    private void S2C_PullInfo(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        // Registers null for PullInfo once this window's single reply has come, before the bridge
        // reads that reply.
        RegisterNetCodeHandler(NetCode_S.PullInfo, null);
        // Fresh reads ActivityData only after the bridge has read the reply.
        MessageBridge.Instance.S2C_PullInfo(ios);
        Fresh();
    }

    private void Fresh()
    {
        ActivityAccessor activity = PlayerPrefsBridge.Instance.ActivityData;
        mViewObj.TextTaskNum.text = string.Format("今日还可接取任务：{0}次", activity.GetReaminGetTaskNum());
        // The dictionary's values are copied and sorted by faction type, so the rows keep a fixed
        // order from one refresh to the next.
        List<PrestigeItem> prestiges = new List<PrestigeItem>(activity.PrestigesDic.Values);
        prestiges.Sort((a, b) => a.prestigeType.CompareTo(b.prestigeType));
        mItemList = TAppUtility.Instance.AddViewInstantiate(mItemList, mViewObj.Part_PrestigeItem, mViewObj.RootPrestige, prestiges.Count);
        for (int i = 0; i < prestiges.Count; i++)
        {
            PrestigeItem prestige = prestiges[i];
            mItemList[i].TextName.text = prestige.prestigeType.GetDesc();
            mItemList[i].TextFreeFresh.text = string.Format("免费刷新：{0}次", prestige.GetRemainFreeFresh());
            List<string> tasks = new List<string>();
            foreach (PrestigeTaskItem task in prestige.TaskList)
            {
                PrestigeTask row = PrestigeTask.PrestigeTaskFetcher.GetPrestigeTaskByCopy(task.Idx);
                // A task whose row the table lacks shows as 未知任务; each line reads name（state）.
                tasks.Add(string.Format("{0}（{1}）", row != null ? row.Name : "未知任务", GetStateName(task.State)));
            }
            // A faction with two tasks gets two lines, such as X（进行中）\nY（可接取）; an empty task list
            // leaves the text empty.
            mItemList[i].TextTasks.text = string.Join("\n", tasks.ToArray());
        }
        // The empty notice shows only when no faction has data.
        mViewObj.TextNull.SetActive(prestiges.Count == 0);
    }

    private static string GetStateName(PrestigeTaskItem.TaskState state)
    {
        switch (state)
        {
            case PrestigeTaskItem.TaskState.Doing:
                return "进行中";
            case PrestigeTaskItem.TaskState.Done:
                return "已完成";
            // Any state other than Doing and Done, None included, reads as 可接取.
            default:
                return "可接取";
        }
    }

    public class ViewObj
    {
        public Text TextTaskNum;
        public Transform RootPrestige;
        public GameObject Part_PrestigeItem;
        public GameObject TextNull;

        public ViewObj(UIViewBase view)
        {
            TextTaskNum = view.GetCommon<Text>("TextTaskNum");
            RootPrestige = view.GetCommon<Transform>("RootPrestige");
            Part_PrestigeItem = view.GetCommon<GameObject>("Part_PrestigeItem");
            TextNull = view.GetCommon<GameObject>("TextNull");
        }
    }

    public class PrestigeItemObj : SmallViewObj
    {
        public Text TextName;
        public Text TextFreeFresh;
        public Text TextTasks;

        public override void Init(UIViewBase view)
        {
            base.Init(view);
            TextName = view.GetCommon<Text>("TextName");
            TextFreeFresh = view.GetCommon<Text>("TextFreeFresh");
            TextTasks = view.GetCommon<Text>("TextTasks");
        }
    }
}
