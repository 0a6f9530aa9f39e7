/*
 * A progress bar: its fill (Filled) shows a share from 0 to 1, with the progress text on it
 * (TextProgress) and a title before it (TextTitle).
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressScrollFilled : MonoBehaviour
{
    private Image mFilled;
    private Text mTextProgress;
    private Text mTextTitle;

    /// <summary>The progress text (TextProgress), bound by the first Fresh.</summary>
    public Text m_NumText { get { return mTextProgress; } }

    public void Fresh(float value, string progress, string title = "")
    {
        if (mFilled == null)
        {
            UIViewBase view = GetComponent<UIViewBase>();
            mFilled = view.GetCommon<Image>("Filled");
            mTextProgress = view.GetCommon<Text>("TextProgress");
            mTextTitle = view.GetCommon<Text>("TextTitle");
        }
        mFilled.fillAmount = Mathf.Clamp01(value);
        mTextProgress.text = progress;
        mTextTitle.text = title;
    }
}
