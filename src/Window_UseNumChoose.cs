/*
 * Lets the player pick how many of one item to use, through a slider and plus/minus buttons. The
 * count is kept between 1 and the given maximum. OK closes the window and then hands the item
 * index and the chosen count to the callback passed to OpenWindow.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Window_UseNumChoose : WindowBase
{
	public class ViewObj
	{
		public Button MaskBtn;
		public Text NameText;
		public Text PriceText;
		public Text TextNum;
		public Button SubNumBtn;
		public Button AddNumBtn;
		public Slider NumSlider;
		public Button OkBtn;
		public Button BtnCancel;

		public ViewObj(UIViewBase view)
		{
			if (MaskBtn != null)
				return;
			MaskBtn = view.GetCommon<Button>("MaskBtn");
			NameText = view.GetCommon<Text>("NameText");
			PriceText = view.GetCommon<Text>("PriceText");
			TextNum = view.GetCommon<Text>("TextNum");
			SubNumBtn = view.GetCommon<Button>("SubNumBtn");
			AddNumBtn = view.GetCommon<Button>("AddNumBtn");
			NumSlider = view.GetCommon<Slider>("NumSlider");
			OkBtn = view.GetCommon<Button>("OkBtn");
			BtnCancel = view.GetCommon<Button>("BtnCancel");
		}
	};
	ViewObj mViewObj;

	/// <summary>
	/// Receives (item index, chosen count) when OK is pressed.
	/// </summary>
	private Action<int, int> mChooseOver;
	private int mMaxNum;  //可出售的最多的个数
	private int mCurNum;  //当前选择的出售的个数
	private int mCurIdx;

	//构造函数
	public Window_UseNumChoose() : base()
	{
	}
	public void OpenWindow(int idx, int maxNum, Action<int, int> chooseOver)
	{
		if (mViewObj == null)
		{
			mViewObj = new ViewObj(mViewBase);
		}
		mChooseOver = chooseOver;
		OpenWin();
		// The count always starts at 1 on open.
		Init(idx, maxNum);
		FreshNum(1);

	}

	public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
	{
		base.CloseWindow(actionType);
	}

	private void Init(int idx, int maxNum)
	{
		mMaxNum = maxNum;
		mCurIdx = idx;
		Item item = Item.ItemFetcher.GetItemByCopy(idx);
		if (item == null)
			return;
		mViewObj.NameText.text = item.Name;
		mViewObj.PriceText.text = string.Format("出售单价:{0}", item.SellPrice);
		UIExtend.SetOnAduioClick(mViewObj.OkBtn, BtnEvt_Ok);
		UIExtend.SetOnAduioClick(mViewObj.BtnCancel, () => { CloseWindow(); });
		UIExtend.SetOnAduioClick(mViewObj.AddNumBtn, () => { BtnEvt_AddNum(1); });
		UIExtend.SetOnAduioClick(mViewObj.SubNumBtn, () => { BtnEvt_AddNum(-1); });
		UIExtend.SetOnClick(mViewObj.MaskBtn, () => { CloseWindow(); });

		// A fresh event object replaces the slider's listeners wholesale, so reopening the window
		// never stacks duplicate handlers.
		Slider.SliderEvent evt = new Slider.SliderEvent();
		evt.RemoveAllListeners();
		evt.AddListener(BtnEvt_SliderChange);
		mViewObj.NumSlider.onValueChanged = evt;
	}

	/// <summary>
	/// Setting the slider value raises onValueChanged, which calls back here with round(max × cur /
	/// max) = cur, so the loop settles after one pass.
	/// </summary>
	private void FreshNum(int curNum)
	{
		mCurNum = curNum;
		mViewObj.NumSlider.value = (float)curNum / mMaxNum;
		mViewObj.TextNum.text = string.Format("使用数量:{0}", mCurNum);
	}

	/// <summary>
	/// The slider fraction is scaled and rounded: with max 10, 0.26 gives 3.
	/// </summary>
	public void BtnEvt_SliderChange(float val)
	{
		FreshNum(Mathf.Clamp(Mathf.RoundToInt(mMaxNum * val), 1, mMaxNum));
	}

	/// <summary>
	/// Clamped to 1..mMaxNum: with max 10 and current 10, +1 stays at 10.
	/// </summary>
	public void BtnEvt_AddNum(int num)
	{
		int temp = mCurNum + num;
		temp = Mathf.Clamp(temp, 1, mMaxNum);
		FreshNum(temp);
	}

	/// <summary>
	/// The window closes before the callback runs, so the callback may open other windows.
	/// </summary>
	public void BtnEvt_Ok()
	{
		CloseWindow();
		if (mChooseOver != null)
		{
			mChooseOver(mCurIdx, mCurNum);
		}
	}
}
