/*
 * Shows the opponent for the player's current training step and offers two actions. One is an
 * automatic PVE battle whose win returns to the parent window's choice panel. The other is a
 * confirmed reset sent to the server, whose reply returns to the introduce panel. Init must run
 * first, because both actions use the parent window it stores.
 */
using UnityEngine;
using System;
using System.IO;
using NetPacket;
using UnityEngine.UI;

public class Panel_Challenge : MonoBehaviour {

    ViewObj mViewObj;
    Window_AvatarStageOne mParentWindow;

	public void Init(Window_AvatarStageOne win)
    {
        gameObject.SetActive(true);

        if (mViewObj == null)
        {
            mViewObj = new ViewObj(GetComponent<UIViewBase>());
        }

        mParentWindow = win;
        var devData = PlayerPrefsBridge.Instance.AvatarDevelopAccessor;

        // The current step selects the stage row, and its Monster field then selects the hero that
        // is shown. Describ must hold at least two entries for the two description lines.
        AvatarResult avatarData = AvatarResult.AvatarResultFetcher.GetAvatarResultByCopy(devData.CurStep);
    
        Hero npcInfo = Hero.HeroFetcher.GetHeroByCopy(avatarData.Monster);
        mViewObj.TextProgress.text = avatarData.Name;
        mViewObj.TextDes1.text = npcInfo.Name;
        mViewObj.TextDes2.text = avatarData.Describ[0];
        mViewObj.TextDes3.text = avatarData.Describ[1];

        // The icon is loaded through SharedAsset and then passed to the parent window's GetAsset.
        mViewObj.TextureNpc.texture = mParentWindow.GetAsset<Texture>(SharedAsset.Instance.LoadSpritePart<Texture>(npcInfo.Icon));

        UIExtend.SetOnClick(mViewObj.BtnChallenge, BtnEvt_Challenge);

        // Nothing is sent until the player confirms; only confirming calls CallBackRestTrain.
        UIExtend.SetOnAduioClick(mViewObj.BtnReset, () =>
          {
              UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel("是否放弃本次培养？", CallBackRestTrain);
          });
	}


    void BtnEvt_Challenge()
    {
        // The battle is entered first and the end callback is set afterwards. A result of 1 opens
        // the choice panel, and any other result leaves the window as it is.
        BattleMgr.Instance.EnterPVE(BattleType.My_Auto_Battle, 0, PVESceneType.AvatarDevelop, 0, null);
        Action<int> winCall = (result) =>
        {
            if (result == 1)
            {
                mParentWindow.InitChoicePanel();
            }
        };
        BattleMgr.Instance.SetPveEndCallback(winCall);
    }

    void CallBackRestTrain()
    {
        UIRootMgr.Instance.IsLoading = true;
        // The handler is registered before the request is sent, so the reply has a listener.
        // Loading stays on until the reply arrives.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.ResetAvatarDevelop, S2C_ResetAvatarDevelop);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_ResetAvatarDevelop());
    }

    void S2C_ResetAvatarDevelop(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        // The handler removes itself and the reply body is never read, so each reset registers the
        // handler again.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.ResetAvatarDevelop, null);
        mParentWindow.InitIntroducePanel();
    }

    /// <summary>
    /// Only hides the panel; Init activates it again.
    /// </summary>
    public void ClosePanel()
    {
        gameObject.SetActive(false);
    }


    public class ViewObj
    {
        public Text TextProgress;
        public Button BtnChallenge;
        public Text TextDes1;
        public Text TextDes2;
        public Text TextDes3;
        public TextButton BtnReset;
        public RawImage TextureNpc;

        public ViewObj(UIViewBase view)
        {
            TextureNpc = view.GetCommon<RawImage>("TextureNpc");
            TextDes1 = view.GetCommon<Text>("TextDes1");
            TextDes2 = view.GetCommon<Text>("TextDes2");
            TextDes3 = view.GetCommon<Text>("TextDes3");
            TextProgress = view.GetCommon<Text>("TextProgress");
            BtnReset = view.GetCommon<TextButton>("BtnReset");
            BtnChallenge = view.GetCommon<Button>("BtnChallenge");
        }
    }
}
