/*
 * Keeps the focused input of a panel above a mobile keyboard: while one of the registered inputs
 * has focus, the panel's root is raised by the keyboard's height, and it drops back after. A
 * desktop has no on-screen keyboard, so the height there is 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WindowAdaptMobileKeyBoard : MonoBehaviour
{
    public float KeyboardHeight;

    private RectTransform mRoot;
    private readonly List<InputField> mInputs = new List<InputField>();
    private Vector2 mOrigin;
    private bool mRaised;

    public void Register(GameObject root, params InputField[] inputs)
    {
        mRoot = root.GetComponent<RectTransform>();
        mInputs.Clear();
        mInputs.AddRange(inputs);
    }

    private void Update()
    {
        if (mRoot == null)
        {
            return;
        }
        bool focused = mInputs.Exists(i => i != null && i.isFocused);
        if (focused && !mRaised)
        {
            mOrigin = mRoot.anchoredPosition;
            mRoot.anchoredPosition = mOrigin + new Vector2(0, KeyboardHeight);
            mRaised = true;
        }
        else if (!focused && mRaised)
        {
            mRoot.anchoredPosition = mOrigin;
            mRaised = false;
        }
    }
}
