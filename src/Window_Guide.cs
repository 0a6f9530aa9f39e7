/*
 * The beginner guide. A guide step (GuideStepNum; its GuideStep row gives the hint) that the role
 * has not done points at an element of the window that asks for it: the hint shows, and a finger
 * under the element, after the delay asked. Clicking a pointed button finishes the step and does
 * the step's action in place of the button's own; a step pointing at an element that takes no
 * click finishes when its window says so (FinishGuideByOut) or when the player taps on. A step
 * with no GuideStep row has nothing to guide and counts as done. The done steps are kept per role
 * in PlayerPrefs. The guide leaves an element that closes before it is clicked, and the step stays
 * to do. It lives in the UI root's top layer, above every window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Window_Guide : MonoBehaviour
{
    public static Window_Guide Instance { get; private set; }

    /// <summary>A step is being guided.</summary>
    public static bool IsGuiding
    {
        get { return Instance != null && Instance.CurGuideStep != 0; }
    }

    public int CurGuideStep { get; private set; }

    private ViewObj mViewObj;
    private Transform mTarget;
    private Button mTargetBtn;
    private Button.ButtonClickedEvent mTargetClick;
    private Action mOnDone;
    private float mShowTime;
    private bool mIsPointing;
    private GameObject mFinger;

    public void Init()
    {
        Instance = this;
        mViewObj = new ViewObj(GetComponent<UIViewBase>());
        mViewObj.BtnMask.SetOnClick(BtnEvt_TapOn);
    }

    private static string StepKey(int step)
    {
        return string.Format("{0}GuideStep{1}", (int)PlayerPrefsBridge.Instance.PlayerData.PlayerUid, step);
    }

    private static GuideStep GetStep(int step)
    {
        return GuideStep.GuideStepFetcher == null ? null : GuideStep.GuideStepFetcher.GetGuideStepNoCopy(step);
    }

    public static bool IsStepFinished(int step)
    {
        return GetStep(step) == null || PlayerPrefs.GetInt(StepKey(step), 0) == 1;
    }

    /// <summary>The step is the one to do next: not done, and every step before it done.</summary>
    public static bool IsGuideStepCanDoSequence(int step)
    {
        if (IsStepFinished(step))
        {
            return false;
        }
        for (int i = 1; i < step; i++)
        {
            if (!IsStepFinished(i))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>Guides the step, if the role has not done it: points at target; btn is the button that does it, or null.</summary>
    public static void CheckGuide(int step, Transform target, Button btn, Action onDone, float delay = 0f)
    {
        if (Instance == null || target == null || IsStepFinished(step))
        {
            return;
        }
        Instance.StartGuide(step, target, btn, onDone, delay);
    }

    /// <summary>The step is done, as its window found; then onFinish runs.</summary>
    public static void FinishGuideByOut(int step, Action onFinish = null)
    {
        PlayerPrefs.SetInt(StepKey(step), 1);
        if (Instance != null && Instance.CurGuideStep == step)
        {
            Instance.CloseGuide(false);
        }
        if (onFinish != null)
        {
            onFinish();
        }
    }

    private void StartGuide(int step, Transform target, Button btn, Action onDone, float delay)
    {
        CloseGuide(false);
        CurGuideStep = step;
        mTarget = target;
        mTargetBtn = btn;
        mOnDone = onDone;
        mShowTime = Time.time + delay;
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        mViewObj.Tips.SetActive(false);
        mViewObj.BtnMask.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (CurGuideStep == 0)
        {
            return;
        }
        if (mTarget == null || !mTarget.gameObject.activeInHierarchy)
        {
            CloseGuide(false);
            return;
        }
        if (!mIsPointing && Time.time >= mShowTime)
        {
            Point();
        }
    }

    /// <summary>Shows the hint and the finger; a pointed button's click is the guide's until the step is done.</summary>
    private void Point()
    {
        mIsPointing = true;
        mViewObj.TextGuide.text = GetStep(CurGuideStep).Name;
        mViewObj.Tips.SetActive(true);
        mFinger = Instantiate(mViewObj.GuideFinger, mTarget);
        mFinger.name = mViewObj.GuideFinger.name;
        mFinger.SetActive(true);
        if (mTargetBtn != null)
        {
            mTargetClick = mTargetBtn.onClick;
            mTargetBtn.onClick = new Button.ButtonClickedEvent();
            mTargetBtn.onClick.AddListener(Done);
        }
        else
        {
            mViewObj.BtnMask.gameObject.SetActive(true);
        }
    }

    private void BtnEvt_TapOn()
    {
        Done();
    }

    private void Done()
    {
        Action onDone = mOnDone;
        CloseGuide(true);
        if (onDone != null)
        {
            onDone();
        }
    }

    /// <summary>Leaves the step's element; with isFinish the step is done.</summary>
    public void CloseGuide(bool isFinish)
    {
        if (isFinish && CurGuideStep != 0)
        {
            PlayerPrefs.SetInt(StepKey(CurGuideStep), 1);
        }
        if (mTargetBtn != null && mTargetClick != null)
        {
            mTargetBtn.onClick = mTargetClick;
        }
        if (mFinger != null)
        {
            Destroy(mFinger);
        }
        mTarget = null;
        mTargetBtn = null;
        mTargetClick = null;
        mOnDone = null;
        mFinger = null;
        mIsPointing = false;
        CurGuideStep = 0;
        gameObject.SetActive(false);
    }

    public class ViewObj
    {
        public Button BtnMask;
        public GameObject Tips;
        public Text TextGuide;
        public GameObject GuideFinger;

        public ViewObj(UIViewBase view)
        {
            BtnMask = view.GetCommon<Button>("BtnMask");
            Tips = view.GetCommon<GameObject>("Tips");
            TextGuide = view.GetCommon<Text>("TextGuide");
            GuideFinger = view.GetCommon<GameObject>("GuideFinger");
        }
    }
}
