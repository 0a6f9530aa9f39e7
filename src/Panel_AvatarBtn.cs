/*
 * Binds the avatar area's two buttons: one for detailed info and one for the champion wall. Each
 * button opens its window directly when the local avatar data is ready. Otherwise it sends a
 * PullInfo request and registers a one-off handler. That handler clears the loading flag,
 * unregisters itself and then opens the window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using NetPacket;

public class Panel_AvatarBtn : MonoBehaviour
{
    ViewObj mViewObj;

    public void Init()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(GetComponent<UIViewBase>());
        }
        // Bound again on every Init call.
        mViewObj.BtnDetailedInfo.SetOnAduioClick(BtnEvt_ShowDetailInfo);
        mViewObj.BtnEnterChampionWall.SetOnAduioClick(BtnEvt_EnterChampionWall);
    }

    void BtnEvt_EnterChampionWall()
    {
        // Data is fetched again when the champion data has never been loaded. It is also fetched
        // during the RaceMatch stage once the current millisecond time is past ChampionFreshTime.
        // Otherwise the cached data is reused.
        var avatarData = PlayerPrefsBridge.Instance.AvatarAccessor;
        //需要拉取 未初始化或战斗阶段刷新
        if (!avatarData.IsChampionInit || (avatarData.RaceStage == AvatarRaceStage.RaceMatch && AppTimer.CurTimeStampMsSecond > avatarData.ChampionFreshTime))
        {
            UIRootMgr.Instance.IsLoading = true;
            // Shares the PullInfo net code with S2C_PullInfo. Each handler sets it to null after
            // its reply.
            GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullChampionInfo);
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.AvatarChampionHistory, 0));
        }
        else
        {
            UIRootMgr.Instance.OpenWindow<Window_AvatarChampionWall>(WinName.Window_AvatarChampionWall, CloseUIEvent.CloseAll).OpenWindow();
        }        
    }

    void BtnEvt_ShowDetailInfo()
    {
        // Avatar data is pulled only once. Later clicks go straight to OpenAvatarDetial.
        if (!PlayerPrefsBridge.Instance.AvatarAccessor.IsAvatarInit)
        {
            GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullInfo);
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.AvatarData, 0));
            UIRootMgr.Instance.IsLoading = true;
        }
        else
        {
            OpenAvatarDetial();
        }
        
    }

    /// <summary>
    /// Does not read the reply stream. It only ends loading and opens the detail view.
    /// </summary>
    void S2C_PullInfo(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);        
        OpenAvatarDetial();
    }

    void S2C_PullChampionInfo(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);        
        UIRootMgr.Instance.OpenWindow<Window_AvatarChampionWall>(WinName.Window_AvatarChampionWall, CloseUIEvent.CloseAll).OpenWindow();
    }

    void OpenAvatarDetial()
    {
        // An avatar with no spells counts as not yet trained, so a notice is shown instead of the
        // window.
        if (PlayerPrefsBridge.Instance.AvatarAccessor.AvatarData.SpellList.Count == 0)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("尚无已培养完成的化身", Color.black);
        }
        else
        {
            UIRootMgr.Instance.OpenWindow<Window_AvatarDetial>(WinName.Window_AvatarDetial, CloseUIEvent.CloseAll).OpenWindow();
        }
    }

    public class ViewObj
    {
        public TextButton BtnEnterChampionWall;
        public TextButton BtnDetailedInfo;

        public ViewObj(UIViewBase view )
        {
            BtnEnterChampionWall = view.GetCommon<TextButton>("BtnEnterChampionWall");
            BtnDetailedInfo = view.GetCommon<TextButton>("BtnDetailedInfo");
        }
    }
}
