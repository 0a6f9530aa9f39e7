/*
 * Drives a panel for a step-by-step child development flow. `OpenPanel` builds the view and
 * registers `S2C_ChildDevelop` as the server handler. `Init` then fills the panel from the saved
 * `ChildDevelopAccessor` and shows the current event's options. Picking an option sends a request
 * and sets the loading flag. The reply updates the attribute texts, and `FreshDevelopResult` reads
 * the newest entries of the accessor's result and success lists. It then either ends the flow or
 * swaps the option buttons for the continue button, which loops back to `FreshNextEvent`.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NetPacket;
using System.IO;
using UnityEngine.Events;

public class Panel_ChildDevelop : MonoBehaviour
{
    /// <summary>
    /// Holds the panel's widgets, each looked up by name through `UIViewBase.GetCommon`, so a
    /// renamed object in the view leaves its field unset.
    /// </summary>
    public class ViewObj
    {
        public Text TextName;
        public Text TextTurn;
        public Text TextBirth;
        public Text TextNature;
        public Text TextFate;

        public Text TextAttr0;
        public Text TextAttr1;
        public Text TextAttr2;
        public Text TextAttr3;
        public Text TextAttr4;
        public Text TextAttr5;

        public Text TextTitleAttr0;
        public Text TextTitleAttr1;
        public Text TextTitleAttr2;
        public Text TextTitleAttr3;
        public Text TextTitleAttr4;
        public Text TextTitleAttr5;

        public Button BtnContinue;
        public TextScroller TextScrollView;

        public GameObject Part_ChildDevepOption;
        public Transform RootOption;

        public GameObject PanelFailed;
        public Text TextDesc;
        public Button BtnBack;

        /// <summary>
        /// Index-aligned with `TextTitleAttrList`: slot i shows the value and title i shows its
        /// label, which caps the panel at six attributes.
        /// </summary>
        public List<Text> TextAttrList;
        public List<Text> TextTitleAttrList;

        public ViewObj(UIViewBase view)
        {
            this.TextName = view.GetCommon<Text>("TextName");
            this.TextTurn = view.GetCommon<Text>("TextTurn");
            this.TextBirth = view.GetCommon<Text>("TextBirth");
            this.TextNature = view.GetCommon<Text>("TextNature");
            this.TextFate = view.GetCommon<Text>("TextFate");
            this.TextAttr0 = view.GetCommon<Text>("TextAttr0");
            this.TextAttr1 = view.GetCommon<Text>("TextAttr1");
            this.TextAttr2 = view.GetCommon<Text>("TextAttr2");
            this.TextAttr3 = view.GetCommon<Text>("TextAttr3");
            this.TextAttr4 = view.GetCommon<Text>("TextAttr4");
            this.TextAttr5 = view.GetCommon<Text>("TextAttr5");
            this.TextTitleAttr0 = view.GetCommon<Text>("TextTitleAttr0");
            this.TextTitleAttr1 = view.GetCommon<Text>("TextTitleAttr1");
            this.TextTitleAttr2 = view.GetCommon<Text>("TextTitleAttr2");
            this.TextTitleAttr3 = view.GetCommon<Text>("TextTitleAttr3");
            this.TextTitleAttr4 = view.GetCommon<Text>("TextTitleAttr4");
            this.TextTitleAttr5 = view.GetCommon<Text>("TextTitleAttr5");
            this.BtnContinue = view.GetCommon<Button>("BtnContinue");
            this.RootOption = view.GetCommon<Transform>("RootOption");

            this.PanelFailed = view.GetCommon<GameObject>("PanelFailed");
            this.TextDesc = view.GetCommon<Text>("TextDesc");
            this.BtnBack = view.GetCommon<Button>("BtnBack");          

            this.TextScrollView = view.GetCommon<TextScroller>("TextScrollView");
            this.Part_ChildDevepOption = view.GetCommon<GameObject>("Part_ChildDevepOption");
            TextAttrList = new List<Text>();
            TextAttrList.Add(TextAttr0);
            TextAttrList.Add(TextAttr1);
            TextAttrList.Add(TextAttr2);
            TextAttrList.Add(TextAttr3);
            TextAttrList.Add(TextAttr4);
            TextAttrList.Add(TextAttr5);

            TextTitleAttrList = new List<Text>();
            TextTitleAttrList.Add(TextTitleAttr0);
            TextTitleAttrList.Add(TextTitleAttr1);
            TextTitleAttrList.Add(TextTitleAttr2);
            TextTitleAttrList.Add(TextTitleAttr3);
            TextTitleAttrList.Add(TextTitleAttr4);
            TextTitleAttrList.Add(TextTitleAttr5);
        }
    }

    /// <summary>
    /// Built once on first `Init` and reused when the panel is opened again.
    /// </summary>
    private ViewObj mViewObj;
    private int mCurEvent;
    private int mCurChild;
    /// <summary>
    /// Ids last written to the birth, nature and fate texts, compared with the accessor after each
    /// reply so only changed fields are rewritten and animated.
    /// </summary>
    private int mBirthId;
    private int mNatureId;
    private int mFate;
    /// <summary>
    /// Pool of option buttons that grows on demand and is reused across events; surplus entries are
    /// hidden rather than destroyed.
    /// </summary>
    private List<TextButton> mChooseBtnList = new List<TextButton>();
    /// <summary>
    /// Maps each displayed attribute type to its value text, so server updates can find the widget
    /// by type; types beyond the six slots have no entry.
    /// </summary>
    private Dictionary<PromType, Text> mPromText = new Dictionary<PromType, Text>();
    public Panel_ChildDevelop()
    {
    }

    /// <summary>
    /// `Init` runs before the handler is registered, so the view exists before any `ChildDevelop`
    /// reply can arrive.
    /// </summary>
    public void OpenPanel()
    {
        this.Init();

        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.ChildDevelop, new ServPacketHander(this.S2C_ChildDevelop));
    }

    public void Init()
    {
        if (this.mViewObj == null)
        {
            this.mViewObj = new ViewObj(gameObject.GetComponent<UIViewBase>());
        }
        // All starting state comes from the locally stored accessor, not from a server request.
        var accessor = PlayerPrefsBridge.Instance.ChildDevelopAccessor;
        this.mCurChild = accessor.ChildIdx;
        var childCopy = Child.ChildFetcher.GetChildByCopy(this.mCurChild);
        this.mViewObj.TextName.text = childCopy.Name;
        this.mBirthId = accessor.BirthIdx;
        this.mNatureId = accessor.DispostionIdx;
        this.mFate = accessor.FateIdx;

        // An id of zero or less means the value is not known yet, and a fixed placeholder text is
        // shown instead of a lookup.
        if (this.mBirthId > 0)
        {
            var result1 = ChildResult.ChildResultFetcher.GetChildResultByCopy(this.mBirthId);
            this.mViewObj.TextBirth.text = result1.Name;
        }
        else
        {
            this.mViewObj.TextBirth.text = "未知";
        }

        if (this.mFate > 0)
        {
            var result3 = ChildResult.ChildResultFetcher.GetChildResultByCopy(this.mFate);
            this.mViewObj.TextFate.text = result3.Name;
        }
        else
        {
            this.mViewObj.TextFate.text = "未知";
        }

        if (this.mNatureId > 0)
        {
            var result2 = ChildResult.ChildResultFetcher.GetChildResultByCopy(this.mNatureId);
            this.mViewObj.TextNature.text = result2.Name;
        }
        else
        {
            this.mViewObj.TextNature.text = "未知";
        }

        var allProm = accessor.getPomDic();
        int index = 0;
        // Rebuilt on every `Init` so entries from a previous opening don't linger; keys are added
        // in the accessor's enumeration order.
        this.mPromText = new Dictionary<PromType, Text>();
        foreach (var item in allProm)
        {
            if (index < this.mViewObj.TextAttrList.Count)
            {
                int num = 0;
                this.mViewObj.TextTitleAttrList[index].text = TUtility.TryGetAttrTypeStr(item.Key);
                this.mViewObj.TextAttrList[index].text = TUtility.GetAttrDesc(item.Value,out num);
                this.mPromText.Add(item.Key, this.mViewObj.TextAttrList[index]);
                index++;
            }
        }

        // Starts the log with a blank line before the first event is appended.
        this.mViewObj.TextScrollView.AddNewTextLine(string.Empty, true);

        // Continue re-runs `FreshNextEvent`, which reads the accessor again and so shows whichever
        // event the last reply advanced to.
        UIExtend.SetOnClick(this.mViewObj.BtnContinue,new UnityAction(FreshNextEvent));

        this.FreshNextEvent();

        // Reopening a flow left waiting for a final choice goes straight to the compare window, on
        // top of the panel just filled.
        if (accessor.OverType == DevelopOverType.WaitFinish)
        {
            var win = UIRootMgr.Instance.OpenWindow<Window_ChildCompare>(WinName.Window_ChildCompare, CloseUIEvent.None);
            win.OpenWindow(accessor.ChildIdx);
        }
    }

    /// <summary>
    /// Replays the stored history into the log: `EventList`, `ResultList` and `SuccessList` are
    /// read at the same index i, so all three must be at least as long as `EventList`.
    /// </summary>
    private void FreshEventOld(ChildDevelopAccessor accessor)
    {
        ChildEvent evtCopy = null;
        ChildResult result = null;
        for (int i = 0; i < accessor.EventList.Count; i++)
        {
            evtCopy = ChildEvent.ChildEventFetcher.GetChildEventByCopy(accessor.EventList[i]);
            result = ChildResult.ChildResultFetcher.GetChildResultByCopy(accessor.ResultList[i]);
            this.mViewObj.TextScrollView.AddNewTextLine("\u3000\u3000" + evtCopy.Desc,false);
            this.mViewObj.TextScrollView.AddNewTextLine("\u3000\u3000" + (accessor.SuccessList[i] ? result.WinDesc : result.LoseDesc), false);
        }
        this.mViewObj.TextScrollView.MoveBottom();
    }

    /// <summary>
    /// Shows the event the accessor currently points at and switches the panel to option mode:
    /// options visible, continue hidden.
    /// </summary>
    private void FreshNextEvent()
    {
        var accessor = PlayerPrefsBridge.Instance.ChildDevelopAccessor;
        var childCopy = Child.ChildFetcher.GetChildByCopy(accessor.ChildIdx);
        this.mCurEvent = accessor.CurEventIdx;
        this.FreshDevelopMsg(this.mCurEvent);
        this.mViewObj.RootOption.gameObject.SetActive(true);
        this.mViewObj.BtnContinue.gameObject.SetActive(false);

        // `Step` is zero-based, so step 0 of a child with `StepCount` 10 displays as 1/10.
        this.mViewObj.TextTurn.text = string.Format("当前轮次：{0}/{1}", accessor.Step + 1, childCopy.StepCount);


    }

    /// <summary>
    /// An event id with no entry leaves the buttons and log untouched.
    /// </summary>
    private void FreshDevelopMsg(int eventId)
    {   
        var eventCopy = ChildEvent.ChildEventFetcher.GetChildEventByCopy(eventId);
        if (eventCopy == null)
        {
            return;
        }
        int[] resultList = eventCopy.Result;
        ChildResult resultCopy = null;
        // Counts only results that resolve, so visible buttons stay packed at the front of the
        // pool. For example, an event listing three results of which two resolve, with four pooled
        // buttons, fills buttons 0 and 1 and hides 2 and 3.
        int btnIdx = 0;
        for (int i = 0; i < resultList.Length; i++)
        {
            resultCopy = ChildResult.ChildResultFetcher.GetChildResultByCopy(resultList[i]);
            if (resultCopy != null)
            {
                if (btnIdx < this.mChooseBtnList.Count)
                {
                    this.mChooseBtnList[btnIdx].TextBtn.text = resultCopy.Name;
                    this.mChooseBtnList[btnIdx].gameObject.SetActive(true);
                }
                else
                {
                    // New buttons are cloned from the option template under `RootOption`, with
                    // position and scale reset so parenting doesn't carry over the template's
                    // transform.
                    GameObject gameObject = GameObject.Instantiate<GameObject>(this.mViewObj.Part_ChildDevepOption);
                    var comp = gameObject.GetComponent<TextButton>();
                    gameObject.transform.SetParent( this.mViewObj.RootOption);
                    gameObject.transform.localPosition = Vector3.zero;
                    gameObject.transform.localScale = Vector3.one;
                    comp.TextBtn.text = resultCopy.Name;
                    this.mChooseBtnList.Add(comp);
                }
                // Copied into a local so each lambda captures its own result id rather than a
                // shared loop variable.
                int tempIdx = resultCopy.Idx;
                // Setting the click again on a reused button goes through `UIExtend`, so whether
                // the previous listener is replaced depends on that helper.
                UIExtend.SetOnAduioClick(mChooseBtnList[btnIdx],new UnityAction(()=> { Btn_ChooseOption(tempIdx); }));
                btnIdx++;
            }
        }
        for (int j = btnIdx; j < mChooseBtnList.Count; j++)
        {
            this.mChooseBtnList[j].gameObject.SetActive(false);
        }

        // Each event is logged as a blank line, a coloured title line and an indented description,
        // then scrolled into view.
        this.mViewObj.TextScrollView.AddNewTextLine(string.Empty, true);
        this.mViewObj.TextScrollView.AddNewTextLine(string.Format("<color=#004B06FF>事件：{0}</color>", eventCopy.Name), false);
        this.mViewObj.TextScrollView.AddNewTextLine("\u3000\u3000"+eventCopy.Desc,false);

        this.mViewObj.TextScrollView.MoveBottom();
    }

    /// <summary>
    /// Appends one indented line with the result name and either its win or lose text.
    /// </summary>
    private void FreshResultMsg(ChildResult result,bool sucess)
    {
        this.mViewObj.TextScrollView.AddNewTextLine(string.Format("\u3000\u3000{0},{1}", result.Name, sucess ? result.WinDesc : result.LoseDesc),false);
    }

    private void Btn_ChooseOption(int resultIdx)
    {
        // The loading flag stays on until `S2C_ChildDevelop` clears it on the reply.
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_ChildDevelop(resultIdx));
    }
   
    /// <summary>
    /// Runs for each `ChildDevelop` reply while the panel's handler is registered; it updates
    /// attributes first, then reads the accessor for the outcome.
    /// </summary>
    private void S2C_ChildDevelop(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        var outMsg = MessageBridge.Instance.S2C_ChildDevelop(ios);

        // Values in the reply are offsets from this start constant. For example, a value of 2 is
        // described as `num_child_prom_start` + 2, the same scale `Init` uses from the stored
        // dictionary.
        int startNum = GameConstUtils.num_child_prom_start;
        foreach (var change in outMsg.ChangePromType)
        {
            TDebug.LogFormat("属性更新，Type：{0}，Value：{1}",change.Key,change.Value+startNum);
            int num = 0;
            var str = TUtility.GetAttrDesc(change.Value + startNum,out num);
            // Only text that actually changed is rewritten and animated, so unchanged attributes
            // stay still; types not shown on the panel are skipped.
            if (mPromText.ContainsKey(change.Key) && mPromText[change.Key].text!= str)
            {
                mPromText[change.Key].text = str;
                this.mPromText[change.Key].GetComponent<UIAnimationBaseCtrl>().DoSelfAnimation();
            }
        }
        FreshDevelopResult();
    }

    /// <summary>
    /// The newest choice is the last entry of `ResultList`, and its outcome is the last entry of
    /// `SuccessList`. An empty list or an unknown result shows an error box and stops.
    /// </summary>
    private void FreshDevelopResult()
    {
        var accessor = PlayerPrefsBridge.Instance.ChildDevelopAccessor;
        if (accessor.ResultList.Count == 0)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("同步数据异常，请重新登录后重试", Color.black);
            return;
        }
        var childResult = ChildResult.ChildResultFetcher.GetChildResultByCopy(accessor.ResultList[accessor.ResultList.Count - 1]);
        if (childResult == null)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("同步数据异常，请重新登录后重试", Color.black);
            return;
        }
        // A `Dead` flow shows the failure panel and a `Finish` flow offers a box that opens
        // `Window_Child`; both return before the log and buttons change. `WaitFinish` opens the
        // compare window but carries on to record the choice.
        if (accessor.OverType == DevelopOverType.Dead)
        {
            OpenFailedPanel(childResult != null ? childResult.LoseDesc : string.Empty);
            return;
        }
        else if (accessor.OverType == DevelopOverType.Finish)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(
            () => 
            { 
                var win = UIRootMgr.Instance.OpenWindow<Window_Child>(WinName.Window_Child, CloseUIEvent.None);
                win.OpenWindow();
            }, "已完成培养", Color.black);
            return;
        }
        else if (accessor.OverType == DevelopOverType.WaitFinish)
        {
            var win = UIRootMgr.Instance.OpenWindow<Window_ChildCompare>(WinName.Window_ChildCompare, CloseUIEvent.None);
            win.OpenWindow(accessor.ChildIdx);
        }

        // The choice line is written before `SuccessList` is checked, so an empty list leaves that
        // line in the log next to the error box.
        this.mViewObj.TextScrollView.AddNewTextLine(string.Format("<color=#004B06FF>抉择：{0}</color>", childResult.Name), false);
        if (accessor.SuccessList.Count==0)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("同步数据异常，请重新登录后重试", Color.black);
            return;
        }

        this.mViewObj.TextScrollView.AddNewTextLine("\u3000\u3000" + (accessor.SuccessList[accessor.SuccessList.Count-1] ? childResult.WinDesc : childResult.LoseDesc), false);

        this.mViewObj.TextScrollView.MoveBottom();
        // Hides the options and shows continue; the next event is only shown after the player
        // presses it.
        this.mViewObj.RootOption.gameObject.SetActive(false);
        this.mViewObj.BtnContinue.gameObject.SetActive(true);

        // Birth is only updated to a positive id, while nature and fate are updated on any change,
        // including a change to zero or less.
        if (this.mBirthId != accessor.BirthIdx && accessor.BirthIdx > 0)
        {
            this.mBirthId = accessor.BirthIdx;
            var birthResult = ChildResult.ChildResultFetcher.GetChildResultByCopy(this.mBirthId);
            this.mViewObj.TextBirth.text = birthResult.Name;
            this.mViewObj.TextBirth.GetComponent<UIAnimationBaseCtrl>().DoSelfAnimation();
        }
        if (this.mNatureId != accessor.DispostionIdx)
        {
            this.mNatureId = accessor.DispostionIdx;
            var natureResult = ChildResult.ChildResultFetcher.GetChildResultByCopy(this.mNatureId);
            this.mViewObj.TextNature.text = natureResult.Name;
            this.mViewObj.TextNature.GetComponent<UIAnimationBaseCtrl>().DoSelfAnimation();
        }
        if (this.mFate != accessor.FateIdx)
        {
            this.mFate = accessor.FateIdx;
            var fateResult = ChildResult.ChildResultFetcher.GetChildResultByCopy(this.mFate);
            this.mViewObj.TextFate.text = fateResult.Name;
            this.mViewObj.TextFate.GetComponent<UIAnimationBaseCtrl>().DoSelfAnimation();
        }
    }

    /// <summary>
    /// Shows the failure view with the given description and plays the loss audio.
    /// </summary>
    private void OpenFailedPanel( string desc)
    {
        this.mViewObj.PanelFailed.SetActive(true);
        // Moves the failure panel to the top layer under the `Window_Child` root so it sits above
        // other windows.
        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_Child, this.mViewObj.PanelFailed.transform, false);
        

        this.mViewObj.TextDesc.text = string.Format("\u3000\u3000{0}", desc);
        // Going back opens the child window first and then hides the failure panel.
        UIExtend.SetOnAduioClick(mViewObj.BtnBack,new UnityAction(() => {
            var win = UIRootMgr.Instance.OpenWindow<Window_Child>(WinName.Window_Child, CloseUIEvent.None);
            win.OpenWindow();
            this.mViewObj.PanelFailed.SetActive(false);
        }));

        AudioMgr.Instance.PlayLongAudio(AudioName.Audio_BattleLose);

    }

    /// <summary>
    /// Passing null as the handler unregisters this panel, so later `ChildDevelop` packets no
    /// longer reach `S2C_ChildDevelop`.
    /// </summary>
    public void ClosePanel()
    {
        this.gameObject.SetActive(false);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.ChildDevelop, null);
    }

    private static Action nm;


    /// <summary>
    /// The reply handler is registered before the request is sent so the response can't arrive
    /// unhandled; it is unregistered again in `S2C_ChildEndChoose`.
    /// </summary>
    private void ChooseChildEnd(bool isReplace)
    {
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.ChildEndChoose, new ServPacketHander(this.S2C_ChildEndChoose));
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_ChildEndChoose(isReplace));
    }

    /// <summary>
    /// Clears the loading flag, reads the reply from the stream, removes its own handler so it runs
    /// once per request, then returns to the child window.
    /// </summary>
    private void S2C_ChildEndChoose(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        var outMsg = MessageBridge.Instance.S2C_ChildEndChoose(ios);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.ChildEndChoose, null);
        var win = UIRootMgr.Instance.OpenWindow<Window_Child>(WinName.Window_Child, CloseUIEvent.None);
        win.OpenWindow();
    }
}
