/*
 * Button and GameObject helpers. A click binding replaces the button's earlier ones; the audio
 * form plays the click sound first. A null action leaves the button with no binding.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class UIExtend
{
    public static void SetOnClick(this Button btn, UnityAction call)
    {
        btn.onClick.RemoveAllListeners();
        if (call != null)
        {
            btn.onClick.AddListener(call);
        }
    }

    public static void SetOnAduioClick(this Button btn, UnityAction call)
    {
        btn.onClick.RemoveAllListeners();
        if (call != null)
        {
            btn.onClick.AddListener(() =>
            {
                AudioMgr.Instance.PlayeAudio(AudioName.Audio_Click);
                call();
            });
        }
    }

    public static T CheckAddComponent<T>(this GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        return comp;
    }
}
