/*
 * A button with a caption: TextBtn is the first Text below it.
 */
using UnityEngine.UI;

public class TextButton : Button
{
    private Text mTextBtn;

    public Text TextBtn
    {
        get
        {
            if (mTextBtn == null)
            {
                mTextBtn = GetComponentInChildren<Text>(true);
            }
            return mTextBtn;
        }
        set { mTextBtn = value; }
    }
}
