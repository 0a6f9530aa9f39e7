/*
 * Runs the sect activity popup, which has a notice tab and a battle tab and closes when its mask
 * is clicked. Each open resets the current tab and shows the notice page. Switching tabs opens the
 * matching page, skips a repeat of the current tab and gates the battle page on player level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class WindowBig_SectActivity : WindowBase
{
	public enum ChildTab : sbyte
	{
		None = -1,
		SectNotice = 0,
		SectBattle = 1,
	}

	public class ViewObj
	{
		public Button BtnMask;
		public Button BtnNotice;    //门派公告
        public Button BtnSectBattle; //明光石阵
		public Text TextBtnNotice;
		public Text TextBtnSectBattle;

		public List<Text> TextBtnList;
		public List<Button> BtnTab;


		public ViewObj(UIViewBase view)
		{
			if (BtnMask != null) return;
			BtnMask = view.GetCommon<Button>("BtnMask");
            BtnNotice = view.GetCommon<Button>("BtnNotice");
            BtnSectBattle = view.GetCommon<Button>("BtnSectBattle");
			TextBtnNotice = view.GetCommon<Text>("TextBtnNotice");
			TextBtnSectBattle = view.GetCommon<Text>("TextBtnSectBattle");

			TextBtnList = new List<Text>();
			TextBtnList.Add(TextBtnNotice);
			TextBtnList.Add(TextBtnSectBattle);

			BtnTab = new List<Button>();
			BtnTab.Add(BtnNotice);
			BtnTab.Add(BtnSectBattle);

		}

		/// <summary>
		/// Index 0 is the notice tab and index 1 the battle tab; None (-1) matches no index, so
		/// passing it would leave both unselected.
		/// </summary>
		public void SelectTabBtn(ChildTab child)
		{
			if (TextBtnList == null) return;
			for (int i = 0, count = TextBtnList.Count; i < count; ++i)
			{
				if (child == (ChildTab)i)
				{
					TextBtnList[i].color = TUtility.Color_Tab_Select;
					BtnTab[i].enabled = false;
				}
				else
				{
					TextBtnList[i].color = Color.white;
					BtnTab[i].enabled = true;
				}

			}
		}

	}

	ViewObj mViewObj;

	public void OpenWindow()
	{
        if(mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }

		OpenWin();
		// Reset so that the notice tab opened below is not skipped as already current when the
		// window is reopened.
		CurTab = ChildTab.None;

		UIExtend.SetOnAduioClick(mViewObj.BtnNotice, () => { OpenChildWindow(ChildTab.SectNotice); });
		UIExtend.SetOnAduioClick(mViewObj.BtnSectBattle, () => { OpenChildWindow(ChildTab.SectBattle); });

		// Clicking the mask closes the popup with OpenHide.
		UIExtend.SetOnClick(mViewObj.BtnMask, () => { CloseWindow(CloseActionType.OpenHide); });

		OpenChildWindow(ChildTab.SectNotice);
	}

	ChildTab CurTab = ChildTab.None;

	void OpenChildWindow(ChildTab toTab)
	{
        // A click on the tab already shown does nothing; None never blocks.
        if (CurTab != ChildTab.None && CurTab == toTab) return;

		switch (toTab)
		{
			case ChildTab.SectNotice:
                {
			        var win = OpenChildTabWindow<Window_SectNotice>(WinName.Window_SectNotice);
			        win.OpenWindow();
                }
                break;
			case ChildTab.SectBattle:
                // Below the required level, a status message naming the needed stage is shown.
                // Only when ShowStatus returns true does the method return, leaving the tab and
                // highlight unchanged; if it returns false, the battle page still opens.
                if (PlayerPrefsBridge.Instance.PlayerData.Level < GameConstUtils.module_pvp_res_map)
                {
                    string strMsg = string.Format("{0}开放", HeroLevelUp.GetStateName(GameConstUtils.module_pvp_res_map));
                    if (UIRootMgr.Instance.MessageBox.ShowStatus(strMsg)) return;
                }
                {
                    var winPVP = OpenChildTabWindow<Window_PVPResMapInfo>(WinName.Window_PVPResMapInfo);
			        winPVP.OpenWindow();
                }
				break;

			default:
				break;
		}

        // The highlight and CurTab change only after a page has opened, so an early return above
        // leaves them on the previous tab.
        mViewObj.SelectTabBtn(toTab);
        CurTab = toTab;
	}

	public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
	{
		base.CloseWindow(actionType);
	}
}
