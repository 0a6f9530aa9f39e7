/*
 * A progress bar above every window. Fresh fills it from one fraction to another over the given
 * seconds with a caption, then runs the end action; SetFalse hides it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Window_LoadBar : MonoBehaviour
{
    private Text mTextDesc;
    private Slider mBar;

    public void Fresh(float from, float to, float seconds, string desc, Action onEnd)
    {
        if (mTextDesc == null)
        {
            UIViewBase view = GetComponent<UIViewBase>();
            mTextDesc = view.GetCommon<Text>("TextDesc");
            mBar = view.GetCommon<Slider>("Bar");
        }
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        mTextDesc.text = desc;
        StopAllCoroutines();
        StartCoroutine(Fill(from, to, seconds, onEnd));
    }

    private IEnumerator Fill(float from, float to, float seconds, Action onEnd)
    {
        float passed = 0f;
        while (passed < seconds)
        {
            mBar.value = Mathf.Lerp(from, to, passed / seconds);
            yield return null;
            passed += Time.deltaTime;
        }
        mBar.value = to;
        if (onEnd != null)
        {
            onEnd();
        }
    }

    public void SetFalse()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
    }
}
