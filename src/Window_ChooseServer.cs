/*
 * Shows a scrolling list of server areas and a row for the current server, and passes the player's
 * choice to the parent window. OpenWindow binds the view, opens the window and calls
 * InitServerList. InitServerList stores the list and the parent, sets up the buttons for the list
 * type, and starts the scroller with FreshScrollItem as its row callback. FreshScrollItem builds
 * or reuses a row for each index. The choose handlers check the server's status, then call the
 * parent's ChooseServer with the server's Idx. Btn_ReLogin clears the passport token, logs out of
 * the SDK and closes the window.
 */
using System;
using System.Collections.Generic;

public class Window_ChooseServer : WindowBase
{
	#region 数据定义

	private IChooseServer mParentWindow;
	private ServerListType mCurType;
	private ServerItemObj mCurServer;
	private ViewObj mViewObj;
	/// <summary>
	/// Maps a list index to the row built most recently for it. Reset clears it on every
	/// InitServerList.
	/// </summary>
	private Dictionary<int, ServerItemObj> mServerObjDic = new Dictionary<int, ServerItemObj>();
	private List<ServerArea> mServerList = new List<ServerArea>();

	#endregion

	public Window_ChooseServer()
	{
	}

	/// <summary>
	/// 打开界面
	/// </summary>
	public void OpenWindow(List<ServerArea> serverList, IChooseServer parentWin, ServerListType type)
	{
		// The view lookup is built once and reused each time the window opens again.
		if (mViewObj == null)
		{
			mViewObj = new ViewObj(gameObject.GetComponent<UIViewBase>());
		}
		OpenWin();
		InitServerList(serverList, parentWin, type);
	}

	public void InitServerList(List<ServerArea> serverList, IChooseServer parentWin, ServerListType type)
	{
		mCurType = type;
		// The current-server row is bound only once, the first time the list is set up.
		if (mCurServer == null)
		{
			mCurServer = new ServerItemObj();
			mCurServer.Init(mViewObj.CurServer.GetComponent<UIViewBase>());
		}
		this.mParentWindow = parentWin;
		this.mServerList = serverList;
		// In NORMAL mode the close button shows and switch-passport is hidden. In any other mode
		// this is reversed, and switch-passport runs Btn_ReLogin.
		if (type == ServerListType.NORMAL)
		{
			mViewObj.BtnClose.gameObject.SetActive(true);
			mViewObj.BtnSwitchPassport.gameObject.SetActive(false);
			mViewObj.BtnClose.SetOnAduioClick(CloseWindow);
		}
		else
		{
			mViewObj.BtnClose.gameObject.SetActive(false);
			mViewObj.BtnSwitchPassport.gameObject.SetActive(true);
			mViewObj.BtnSwitchPassport.SetOnAduioClick(Btn_ReLogin);
		}
		// Reset runs before Scroller.Init, so the index map only holds rows built for the new
		// list.
		Reset();
		mViewObj.Scroller.Init(FreshScrollItem, serverList.Count);
		// In NORMAL mode the current-server button only closes the window. In other modes it
		// selects the current server again through the status checks.
		if (mCurType == ServerListType.NORMAL)
		{
			mCurServer.BtnChoose.SetOnAduioClick(CloseWindow);
		}
		else
		{
			mCurServer.BtnChoose.SetOnAduioClick(Btn_ChooseCurServer);
		}
		//在List 面板中显示当前服务器
		int cachedServerAreaId = UnityEngine.PlayerPrefs.GetInt("CurSeverAreaId", -1);
		mCurServer.TextServer.text = "未选择";
		mCurServer.TextState.text = "未知";
		mCurServer.BtnChoose.image.color = UnityEngine.Color.grey;
		mCurServer.BtnChoose.TextBtn.color = UnityEngine.Color.grey;
		mCurServer.BtnChoose.enabled = false;
		ServerArea server = ServerInfo.GetCurServer();
		if (server == null)
		{
			return;
		}
		// The name gets the "(推荐)" suffix unless ServerInfo.IsCachedServer is true.
		mCurServer.TextServer.text = ServerInfo.IsCachedServer ? server.Name : server.Name + "(推荐)";
		mCurServer.TextState.text = server.Desc;
		mCurServer.BtnChoose.image.color = UnityEngine.Color.white;
		mCurServer.BtnChoose.TextBtn.color = UnityEngine.Color.white;
		mCurServer.BtnChoose.enabled = true;
	}

	public void FreshScrollItem(int index)
	{
		// An index past the end, or a null entry, logs an error and builds no row.
		if (index >= mServerList.Count || mServerList[index] == null)
		{
			TDebug.LogError(string.Format("Item不存在；index:{0}", index));
			return;
		}
		ServerItemObj obj;
		// A row from the scroller's unused queue is reused before a new one is made from
		// Part_ItemServer under RootItem.
		if (mViewObj.Scroller._unUsedQueue.Count > 0)
		{
			obj = (ServerItemObj)mViewObj.Scroller._unUsedQueue.Dequeue();
		}
		else
		{
			obj = new ServerItemObj();
			obj.Init(mViewObj.Scroller.GetNewObj(mViewObj.RootItem, mViewObj.Part_ItemServer));
		}
		obj.Scroller = mViewObj.Scroller;
		obj.Index = index;
		mViewObj.Scroller._itemList.Add(obj);
		obj.InitItem(mServerList[index]);
		// The click closure keeps tempIndex, so the button selects the server at the index this
		// row was built for.
		int tempIndex = index;
		obj.BtnChoose.SetOnAduioClick(() => { Btn_ChooseServer(tempIndex); });

		// A repeated index replaces the earlier row. For example, rebuilding index 3 leaves only
		// the newest row under key 3.
		if (!mServerObjDic.ContainsKey(index))
		{
			mServerObjDic.Add(index, obj);
		}
		else
		{
			mServerObjDic[index] = obj;
		}
	}

	public void Reset()
	{
		mServerObjDic.Clear();
	}

	public void Btn_ChooseServer(int index)
	{
		ServerArea server = mServerList[index];
		//人太多、正在维护、关闭
		if (server.Status == (int)ServerAreaInfo.EnterStatus.Full)
		{
			if (UIRootMgr.Instance.MessageBox.ShowStatus(LobbyDialogue.GetDescStr("desc_warn_server_full")))
			{
				return;
			}
		}
		else if (server.Status == (int)ServerAreaInfo.EnterStatus.Maintenance)
		{
			if (UIRootMgr.Instance.MessageBox.ShowStatus(LobbyDialogue.GetDescStr("desc_warn_server_maintenance")))
			{
				return;
			}
		}
		else if (server.Status == (int)ServerAreaInfo.EnterStatus.NoOpen)
		{
			if (UIRootMgr.Instance.MessageBox.ShowStatus(LobbyDialogue.GetDescStr("desc_warn_server_notopen")))
			{
				return;
			}
		}
		// The parent gets the server's Idx, not its list index. Only NORMAL mode closes the window
		// afterwards.
		mParentWindow.ChooseServer(server.Idx);
		if (mCurType == ServerListType.NORMAL)
		{
			CloseWindow();
		}
	}


	public void Btn_ChooseCurServer()
	{
		ServerArea server = ServerInfo.GetCurServer();
		// With no current server the click does nothing.
		if(server == null)
		{
			return;
		}
		//人太多、正在维护、关闭
		if (server.Status == (int)ServerAreaInfo.EnterStatus.Full)
		{
			if (UIRootMgr.Instance.MessageBox.ShowStatus(LobbyDialogue.GetDescStr("desc_warn_server_full")))
			{
				return;
			}
		}
		else if (server.Status == (int)ServerAreaInfo.EnterStatus.Maintenance)
		{
			if (UIRootMgr.Instance.MessageBox.ShowStatus(LobbyDialogue.GetDescStr("desc_warn_server_maintenance")))
			{
				return;
			}
		}
		else if (server.Status == (int)ServerAreaInfo.EnterStatus.NoOpen)
		{
			if (UIRootMgr.Instance.MessageBox.ShowStatus(LobbyDialogue.GetDescStr("desc_warn_server_notopen")))
			{
				return;
			}
		}
		mParentWindow.ChooseServer(server.Idx);
		if (mCurType == ServerListType.NORMAL)
		{
			CloseWindow();
		}
	}

	public void CloseWindow()
	{
		base.CloseWindow(CloseActionType.None);
	}

	public void Btn_ReLogin()
	{
		// The token is cleared before the SDK logout and before the window closes.
		Panel_LoginPassport.PassportToken = string.Empty;
		Window_Login loginWindow = UIRootMgr.Instance.GetOpenWindow<Window_Login>(WinName.Window_Login);
		GameSDKBridge.Instance.SDKLogout(false);
		base.CloseWindow(CloseActionType.None);
	}

	public class ViewObj
	{
		public UnityEngine.GameObject Part_ItemServer;
		public UIScroller Scroller;
		public UnityEngine.Transform RootItem;
		public UnityEngine.UI.Button BtnClose;
		public UnityEngine.GameObject CurServer;
		public UnityEngine.UI.Button BtnSwitchPassport;
		public ViewObj(UIViewBase view)
		{
			Part_ItemServer = view.GetCommon<UnityEngine.GameObject>("Part_ItemServer");
			Scroller = view.GetCommon<UIScroller>("Scroller");
			RootItem = view.GetCommon<UnityEngine.Transform>("RootItem");
			BtnClose = view.GetCommon<UnityEngine.UI.Button>("BtnClose");
			CurServer = view.GetCommon<UnityEngine.GameObject>("CurServer");
			BtnSwitchPassport = view.GetCommon<UnityEngine.UI.Button>("BtnSwitchPassport");
		}
	}

	public class ServerItemObj : ItemIndexObj
	{
		public UnityEngine.UI.Text TextServer;
		public UnityEngine.UI.Text TextState;
		public TextButton BtnChoose;
		public int ServerId;
		/// <summary>
		/// Starts at the enum's zero value until InitItem sets it.
		/// </summary>
		public ServerAreaInfo.EnterStatus Status = 0;
		public ServerItemObj()
		{
		}

		public override void Init(UIViewBase view)
		{
			// A row that already has a View skips binding, so pooled rows keep their first
			// lookups.
			if (View != null)
			{
				return;
			}
			base.Init(view);
			TextServer = view.GetCommon<UnityEngine.UI.Text>("TextServer");
			TextState = view.GetCommon<UnityEngine.UI.Text>("TextState");
			BtnChoose = view.GetCommon<TextButton>("BtnChoose");
		}

		public void InitItem(ServerArea server)
		{
			TextServer.text = server.Name;
			ServerId = server.Idx;
			Status = (ServerAreaInfo.EnterStatus)server.Status;
			// Each of the four known statuses shows the server's Desc. A status outside them
			// leaves TextState as it was, which on a reused row is the previous server's text.
			switch ((ServerAreaInfo.EnterStatus)server.Status)
			{
				case ServerAreaInfo.EnterStatus.CanEnter:
					TextState.text = server.Desc;
					break;
				case ServerAreaInfo.EnterStatus.Full:
					TextState.text = server.Desc;
					break;
				case ServerAreaInfo.EnterStatus.Maintenance:
					TextState.text = server.Desc;
					break;
				case ServerAreaInfo.EnterStatus.NoOpen:
					TextState.text = server.Desc;
					break;
			}
		}
	}
}
