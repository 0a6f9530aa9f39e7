/*
 * A bar with its number and its name (a sect's share of the points in the sacred-land contest):
 * Fresh fills the bar to the value (0 to 1) and sets both texts. It sits on a part whose view holds
 * Slider, TextNum and TextName.
 */
using UnityEngine;
using UnityEngine.UI;

public class NumScrollTool : MonoBehaviour
{
    private Slider mSlider;
    private Text mTextNum;
    private Text mTextName;

    public void Fresh(float value, string num, string name)
    {
        if (mSlider == null)
        {
            UIViewBase view = GetComponent<UIViewBase>();
            mSlider = view.GetCommon<Slider>("Slider");
            mTextNum = view.GetCommon<Text>("TextNum");
            mTextName = view.GetCommon<Text>("TextName");
        }
        mSlider.value = Mathf.Clamp01(value);
        mTextNum.text = num;
        mTextName.text = name;
    }
}
