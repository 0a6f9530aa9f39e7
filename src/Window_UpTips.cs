/*
 * A one-line tip above every window. InitTips shows the text in its colour; a floating tip goes
 * away by itself after two seconds, another stays until the next tip replaces it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Window_UpTips : MonoBehaviour
{
    private const float ShowSeconds = 2f;
    private Text mTextTips;

    public void InitTips(string tips, Color color, bool isFloat = true)
    {
        if (mTextTips == null)
        {
            mTextTips = GetComponent<UIViewBase>().GetCommon<Text>("TextTips");
        }
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        mTextTips.text = tips;
        mTextTips.color = color;
        StopAllCoroutines();
        if (isFloat)
        {
            StartCoroutine(HideLater());
        }
    }

    private IEnumerator HideLater()
    {
        yield return new WaitForSeconds(ShowSeconds);
        gameObject.SetActive(false);
    }
}
