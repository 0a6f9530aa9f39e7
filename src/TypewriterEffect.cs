/*
 * Reveals a Text component a character at a time, driven by Update. StartWriter splits the content
 * on form feed characters. The first part plays at once and the rest are queued, and OnFinish
 * moves to the next queued part, calling the callback after the last one. Each '#' marks a pause
 * of SpecCharWait character units and is never displayed. The speed and the pause length come from
 * ValueViewBase in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class TypewriterEffect : MonoBehaviour
{
    bool mIsActive = false;
    string mContent;
    /// <summary>
    /// Queued parts, played in order by OnFinish.
    /// </summary>
    List<string> mExtranlList = new List<string>();
    Text mText;
    Action mOverCallback;
    /// <summary>
    /// Characters advanced so far, as a fraction. It grows by speed times frame time.
    /// </summary>
    float mCurLength = 0;
    float mCurWaitLength = 0;
    /// <summary>
    /// Units spent in pauses. They are subtracted from mCurLength, so pausing does not advance the
    /// text.
    /// </summary>
    float mWaitedLength = 0;
    int mCharsPerSecond;

    private ViewValue mViewValue;

    //当组件初始化时获取ViewValue
    void Awake()
    {
        if (mViewValue == null)
        {
            mViewValue = new ViewValue(GetComponent<ValueViewBase>());
        }
    }

    public void StartWriter(string content, Action overCallback)
    {
        mExtranlList.Clear();
        // For example, "A\fB\fC" plays "A" now and queues "B" and "C".
        string[] twoDialog = content.Split('\f');
        for (int i = 0; i < twoDialog.Length; i++)
        {
            if (i == 0)
                mContent = twoDialog[i];
            else
                mExtranlList.Add(twoDialog[i]);
        }

        if (mText == null)
            mText = GetComponent<Text>();
        DoStart();
        mOverCallback = overCallback;
    }

    void DoStart()
    {
        mText.text = string.Empty;
        mCurLength = 0;
        mCurWaitLength = 0;
        mWaitedLength = 0;
        mIsActive = true;
        // The speed is at least 1, so a zero or negative setting still lets the text advance.
        mCharsPerSecond = Mathf.Max(1, mViewValue.CharsPerSecond);
    }

    void OnWriter()
    {
        if (mIsActive == false)
            return;

        try{
            // At 20 characters per second and a 0.05 s frame, mCurLength gains 1 each frame.
            mCurLength += mCharsPerSecond * Time.deltaTime;
            int len = Mathf.RoundToInt(mCurLength) - Mathf.RoundToInt(mWaitedLength);
            // The page finishes only once len passes the length, so the full text gets one more
            // frame before that.
            if (len > mContent.Length)
            {
                OnFinish();
                return;
            }

            string str = mContent.Substring(0, len);
            int charAtCount = GetCharCount(str, '#');
            // With SpecCharWait 3 and one '#' revealed, the wait starts at 3. mWaitedLength and
            // mCurLength then rise together, so len stays the same until 3 units have passed.
            mCurWaitLength = charAtCount * mViewValue.SpecCharWait - mWaitedLength;
            if (mCurWaitLength > 0)
            {
                mCurWaitLength -= mCharsPerSecond * Time.deltaTime;
                mWaitedLength += mCharsPerSecond * Time.deltaTime;
            }
            else
            {
                mText.text = str.Replace("#", string.Empty);
            }
        }catch
        {
            // Any exception while slicing ends the current page.
            OnFinish();
        }
    }

    public static int GetCharCount(string str, char ch)
    {
        int num = 0;
        for (int i = 0; i < str.Length; i++)
            if (str[i].Equals(ch)) num++;
        return num;
    }

    /// <summary>
    /// Holds only until the next page starts, because DoStart reloads the speed from the view
    /// value.
    /// </summary>
    public void SetCurCharsPerSecond(int num)
    {
        mCharsPerSecond = num;
    }

    void OnFinish()
    {
        // The whole page is shown without the '#' markers before the next page begins or the
        // callback runs.
        mText.text = mContent.Replace("#", string.Empty);
        if (mExtranlList.Count > 0)
        {
            mContent = mExtranlList[0];
            mExtranlList.RemoveAt(0);
            DoStart();
        }
        else
        {
            mIsActive = false;
            if (mOverCallback != null)
                mOverCallback();
        }
    }

    void Update()
    {
        OnWriter();
    }

    public class ViewValue
    {
        public int CharsPerSecond;
        public int SpecCharWait;

        public ViewValue(ValueViewBase view)
        {
            // Both values are read as strings and converted with ToInt.
            CharsPerSecond = view.Getstring("CharsPerSecond").ToInt();
            SpecCharWait = view.Getstring("SpecCharWait").ToInt();
        }
    }
}
