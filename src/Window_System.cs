/*
 * Builds the settings dialog: it shows the role ID and the remaining monthly-card time, toggles
 * music, sound and night mode, and lists the group numbers for the current channel. It also starts
 * the rebirth, re-login and phone-binding flows. OpenWindow builds the cached ViewObj and opens
 * the window, then Init binds the buttons and fills the labels. Rebirth is a chain: a
 * confirmation, a network request with a one-shot reply handler, a second confirmation, and then
 * the role-creation window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Window_System : WindowBase
{
	/// <summary>
	/// Widget references looked up by name from the view, built once per window instance.
	/// </summary>
	public class ViewObj
	{
		public Text TextRole;
		public Text TextVIPTime;
		public Button BtnMusic;
		public Button BtnAudio;
		public Button BtnReBirth;
		public Button BtnReLogin;
		public Text TextBtnMusic;
		public Text TextBtnAudio;
		public TextButton TBtnBind;
		public Text TextBindReward;
		public TextButton TBtnNight;
        public Button BtnAudioIntroduce;
        public GameObject AudioIntroduce;
        public Button BtnMask;
        public Text TextAudioDesc;
        public Text TextQQ0;
        public Text TextQQ1;
        public Text TextQQ2;
        public Text TextQQ3;
        public Text TextQQ4;
        public GameObject QQ;
        public RectTransform PanelBtn;

        /// <summary>
        /// TextQQ0..TextQQ4 in slot order, so that Init can fill them by the index of the split
        /// group string.
        /// </summary>
        public List<Text> ListTextQQ;
		public ViewObj(UIViewBase view)
		{
			TextRole = view.GetCommon<Text>("TextRole");
			TextVIPTime = view.GetCommon<Text>("TextVIPTime");
            TextQQ0 = view.GetCommon<Text>("TextQQ0");
            BtnMusic = view.GetCommon<Button>("BtnMusic");
			BtnAudio = view.GetCommon<Button>("BtnAudio");
			BtnReBirth = view.GetCommon<Button>("BtnReBirth");
			BtnReLogin = view.GetCommon<Button>("BtnReLogin");
			TextBtnMusic = view.GetCommon<Text>("TextBtnMusic");
			TextBtnAudio = view.GetCommon<Text>("TextBtnAudio");
			TBtnBind = view.GetCommon<TextButton>("TBtnBind");
			TextBindReward = view.GetCommon<Text>("TextBindReward");
			TBtnNight = view.GetCommon<TextButton>("TBtnNight");
            BtnAudioIntroduce = view.GetCommon<Button>("BtnAudioIntroduce");
            AudioIntroduce = view.GetCommon<GameObject>("AudioIntroduce");
            BtnMask = view.GetCommon<Button>("BtnMask");
            TextAudioDesc = view.GetCommon<Text>("TextAudioDesc");
            PanelBtn = view.GetCommon<RectTransform>("PanelBtn");
            TextQQ1 = view.GetCommon<Text>("TextQQ1");
            TextQQ2 = view.GetCommon<Text>("TextQQ2");
            TextQQ3 = view.GetCommon<Text>("TextQQ3");
            TextQQ4 = view.GetCommon<Text>("TextQQ4");
            ListTextQQ = new List<Text>();
            ListTextQQ.Add(TextQQ0);
            ListTextQQ.Add(TextQQ1);
            ListTextQQ.Add(TextQQ2);
            ListTextQQ.Add(TextQQ3);
            ListTextQQ.Add(TextQQ4);
            QQ = view.GetCommon<GameObject>("QQ");
        }
	}

	private ViewObj mViewObj;
	/// <summary>
	/// True when the stored passport account is non-empty; it is recomputed on every Init and gates
	/// phone binding.
	/// </summary>
	private bool isPassportLogin;
	///构造函数
	public Window_System() : base()
	{

	}

	/// <summary>
	/// The view must be open before Init touches its widgets, so OpenWin runs first.
	/// </summary>
	public void OpenWindow()
	{
		if (mViewObj == null)
		{
			mViewObj = new ViewObj(mViewBase);
		}
		OpenWin();
		Init();
	}

	/// <summary>
	/// Runs on every open, so labels and layout always reflect the current audio, night and VIP
	/// state.
	/// </summary>
	public void Init()
	{
		isPassportLogin = PlayerPrefsBridge.Instance.PlayerPassportAccount != string.Empty;

		UIExtend.SetOnAduioClick(mViewObj.BtnMusic, () => { BtnEvt_Music(); });
		UIExtend.SetOnAduioClick(mViewObj.BtnAudio, () => { BtnEvt_Audio(); });
		UIExtend.SetOnAduioClick(mViewObj.BtnReBirth, () => { BtnEvt_ReBirth(); });
		UIExtend.SetOnAduioClick(mViewObj.BtnReLogin, () => { BtnEvt_ReLogin(); });
		UIExtend.SetOnAduioClick(mViewObj.TBtnBind, () => { BtnEvt_OpenBind(); });
		UIExtend.SetOnAduioClick(mViewObj.TBtnNight, BtnEvt_Night);
        UIExtend.SetOnAduioClick(mViewObj.BtnAudioIntroduce, BtnEvt_OpenAudioIntroduce);
        // The description key is built from the channel name, so each channel can list its own
        // groups.
        string descQQ = LobbyDialogue.GetDescStr(string.Format("desc_qqgroup_{0}", PlatformUtils.GetAppInfoChannel((int)AppSetting.ChannelGroup)));
        // Only strings longer than three characters are treated as group numbers; otherwise the
        // whole QQ block is hidden.
        if (descQQ.Length > 3)
        {
            try
            {
                mViewObj.QQ.SetActive(true);
                // For example, "111|222" fills slots 0 and 1 and blanks slots 2 to 4; any pieces
                // after the fifth are ignored.
                string[] arr = descQQ.Split('|');
                for (int i = 0; i < mViewObj.ListTextQQ.Count; i++)
                {
                    if (i >= arr.Length)
                    {
                        mViewObj.ListTextQQ[i].text = string.Empty;
                        continue;
                    }
                    mViewObj.ListTextQQ[i].text = arr[i];
                }
            }
            catch
            {
                mViewObj.QQ.SetActive(false);
            }
        }
        else
        {
            mViewObj.QQ.SetActive(false);
        }
        mViewObj.TextRole.text = string.Format("角色ID: {0}", PlayerPrefsBridge.Instance.PlayerData.PlayerUid);
        // Milliseconds left on the monthly card; zero or less shows the label with no time.
        long vipTime = PlayerPrefsBridge.Instance.PlayerData.VipTime - AppTimer.CurTimeStampMsSecond;
        if (vipTime > 0)
        {
            // ToInt_1000 turns the millisecond difference into the unit GetDayHourTime takes.
            mViewObj.TextVIPTime.text = string.Format("月卡剩余时间: {0}", TUtility.GetDayHourTime(vipTime.ToInt_1000()));
        }
        else
        {
            mViewObj.TextVIPTime.text = "月卡剩余时间: ";
        }

        mViewObj.TextBtnMusic.text = AudioMgr.Instance.IsMusic ? "已开启" : "已关闭";
		mViewObj.TextBtnAudio.text = AudioMgr.Instance.IsAudio ? "已开启" : "已关闭";

		mViewObj.TBtnNight.TextBtn.text = UIRootMgr.Instance.IsNight ? "已开启" : "已关闭";

		// Only the game's own channel group (passport accounts) shows the bind row; other channels
		// hide it, move PanelBtn up by 93 and shift the QQ block to match.
		if (AppSetting.ChannelGroup == ChannelGroupType.Self)
		{
			mViewObj.TextBindReward.gameObject.SetActive(true);
			mViewObj.TBtnBind.gameObject.SetActive(true);
			mViewObj.TextBindReward.text = LobbyDialogue.GetDescStr("desc_bind_phone_reward");
			if (PlayerPrefsBridge.Instance.PlayerData.MobileMonth > 0)
			{
				// A nonzero MobileMonth means a binding was made before, so passport users are
				// offered to change it.
				mViewObj.TBtnBind.TextBtn.text = isPassportLogin ? "更换绑定" : "开始绑定";
			}
			else
			{
				mViewObj.TBtnBind.TextBtn.text = "开始绑定";
			}
            mViewObj.PanelBtn.anchoredPosition = Vector2.zero;
            mViewObj.QQ.GetComponent<RectTransform>().anchoredPosition = new Vector2(121, -373);
        }
		else
		{
			mViewObj.TextBindReward.gameObject.SetActive(false);
			mViewObj.TBtnBind.gameObject.SetActive(false);
            mViewObj.PanelBtn.anchoredPosition = new Vector2(0, 93);
            mViewObj.QQ.GetComponent<RectTransform>().anchoredPosition = new Vector2(121, -361);
        }
        mViewObj.AudioIntroduce.SetActive(false);
	}
    public void BtnEvt_OpenAudioIntroduce()
    {
        mViewObj.AudioIntroduce.SetActive(true);
        mViewObj.TextAudioDesc.text = LobbyDialogue.GetDescStr("desc_audio");
        // The mask click is re-bound each time the panel opens; it only hides the panel.
        UIExtend.SetOnClick(mViewObj.BtnMask, () =>
        {
            mViewObj.AudioIntroduce.SetActive(false);
        });
    }

	public void BtnEvt_Music()
	{
		AudioMgr.Instance.IsMusic = !AudioMgr.Instance.IsMusic;
		mViewObj.TextBtnMusic.text = AudioMgr.Instance.IsMusic ? "已开启" : "已关闭";
	}

	public void BtnEvt_Audio()
	{
		AudioMgr.Instance.IsAudio = !AudioMgr.Instance.IsAudio;
		mViewObj.TextBtnAudio.text = AudioMgr.Instance.IsAudio ? "已开启" : "已关闭";
	}

	/// <summary>
	/// Unlike the music and sound toggles, this method itself saves the night flag to PlayerPrefs,
	/// as 1 or 0 under "IsNight".
	/// </summary>
	public void BtnEvt_Night()
	{
		UIRootMgr.Instance.IsNight = !UIRootMgr.Instance.IsNight;
		mViewObj.TBtnNight.TextBtn.text = UIRootMgr.Instance.IsNight ? "已开启" : "已关闭";
		PlayerPrefs.SetInt("IsNight", UIRootMgr.Instance.IsNight ? 1 : 0);
	}

	/// <summary>
	/// A negative cooldown constant marks rebirth as not open. The cooldown only applies to a role
	/// that was itself reborn (RebirthFromUid &gt; 0) while less than time_rebirth_cool ms have
	/// passed since BirthTime; the message shows that cooldown in whole days.
	/// </summary>
	public void BtnEvt_ReBirth()
	{
		if (GameConstUtils.time_rebirth_cool < 0)
		{
			UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("暂未开放");
			return;
		}
		if (PlayerPrefsBridge.Instance.PlayerData.RebirthFromUid > 0 && AppTimer.CurTimeStampMsSecond - PlayerPrefsBridge.Instance.PlayerData.BirthTime < GameConstUtils.time_rebirth_cool)
		{
			// When ShowStatus returns true the flow stops here; otherwise it falls through to the
			// normal confirmation.
			if (UIRootMgr.Instance.MessageBox.ShowStatus(LobbyDialogue.GetDescStr("desc_rebirth_cool",
				(GameConstUtils.time_rebirth_cool / 86400000).ToString())))
			{
				return;
			}
		}
		UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel(LobbyDialogue.GetDescStr("desc_comfirm_rebirth"), ComfirmRebirth);
	}

	/// <summary>
	/// The reply handler is registered before sending so the response cannot arrive unhandled; the
	/// loading overlay covers the wait.
	/// </summary>
	private void ComfirmRebirth()
	{
		GameClient.Instance.RegisterNetCodeHandler(NetCode_S.HeroRebirth, S2C_HeroRebirth);
		GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_HeroRebirth());
		UIRootMgr.Instance.IsLoading = true;
	}

	/// <summary>
	/// The reply clears the loading overlay and unregisters itself, so each request is handled
	/// once.
	/// </summary>
	private void S2C_HeroRebirth(System.IO.BinaryReader ios)
	{
		UIRootMgr.Instance.IsLoading = false;
		GameClient.Instance.RegisterNetCodeHandler(NetCode_S.HeroRebirth, null);
		var data = MessageBridge.Instance.S2C_HeroRebirth(ios);
		long vipTime = PlayerPrefsBridge.Instance.PlayerData.VipTime - AppTimer.CurTimeStampMsSecond;
		// Remaining card days round up: 1.5 days left gives 2, exactly 1 day gives 1, and an
		// expired card is clamped to 0.
		int vipDay = Mathf.Max(0, (int)((vipTime + 86400000L - 1) / 86400000L));
		UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel(LobbyDialogue.GetDescStr("desc_comfirm_rebirth2",
		data.PayDiamond.ToString(), vipDay.ToString()), OpenRebirth);
	}

	/// <summary>
	/// CloseAll closes the other windows as role creation opens; true is passed to the
	/// role-creation window's OpenWindow.
	/// </summary>
	private void OpenRebirth()
	{
		var win = UIRootMgr.Instance.OpenWindow<Window_CreateRole>(WinName.Window_CreateRole, CloseUIEvent.CloseAll);
		win.OpenWindow(true);
	}

	public void BtnEvt_ReLogin()
	{
		// The loading overlay stays up while the SDK logout runs.
		UIRootMgr.Instance.IsLoading = true;
		GameSDKBridge.Instance.SDKLogout(true);
	}

	public void BtnEvt_OpenBind()
	{
		if (!isPassportLogin)
		{
			UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("只有通行证可绑定手机,请先绑定通行证");
			return;
		}
		TDebug.LogFormat("月份{0}   {1}", TUtility.ConvertToDateTime(AppTimer.CurTimeStampMsSecond).Month, PlayerPrefsBridge.Instance.PlayerData.MobileMonth);
		// MobileMonth is compared with the calendar month (1 to 12) of the current time; the
		// method returns only when it matches and ShowStatus returns true.
		if (PlayerPrefsBridge.Instance.PlayerData.MobileMonth == TUtility.ConvertToDateTime(AppTimer.CurTimeStampMsSecond).Month
			&& UIRootMgr.Instance.MessageBox.ShowStatus("本月已进行过绑定"))
		{
			return;
		}
		var win = UIRootMgr.Instance.OpenWindow<Window_BindPhone>(WinName.Window_BindPhone);
		win.OpenWindow();
	}

}
