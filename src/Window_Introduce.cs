/*
 * A popup that shows either a description looked up by key through LobbyDialogue or a given
 * message, and hides itself when its mask button is clicked. Init must run first, because it
 * builds the widget lookup that both show methods use.
 */
using UnityEngine;
using UnityEngine.UI;

public class Window_Introduce : MonoBehaviour
{
    ViewObj mViewObj;

    float mOffsetX = 2f;
    float mOffsetY = 59f;

    public Window_Introduce()
    {
        
    }
   
    public void Init()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(this.GetComponent<UIViewBase>());
        }

        UIExtend.SetOnClick(mViewObj.BtnMask, CloseIntroduce);
    }

    public void CloseIntroduce()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示规则描述
    /// </summary>
    /// <param name="strKey"></param>
    public void ShowIntroduce(string strKey)
    {
        this.gameObject.SetActive(true);
        string tips = LobbyDialogue.GetDescStr(strKey);
        mViewObj.TextDesc.text = tips; 
        // The background height follows the text plus mOffsetY. A preferred height of 200 gives
        // 259, and the width is left unchanged.
        mViewObj.Bg.sizeDelta = new Vector2(mViewObj.Bg.sizeDelta.x, mViewObj.TextDesc.preferredHeight + mOffsetY);
    }

    /// <summary>
    /// 显示自定义信息
    /// </summary>
    /// <param name="msg"></param>
    public void ShowMsg(string msg)
    {
        this.gameObject.SetActive(true);
        mViewObj.TextDesc.text = msg;
        mViewObj.Bg.sizeDelta = new Vector2(mViewObj.Bg.sizeDelta.x, mViewObj.TextDesc.preferredHeight + mOffsetY);
    }
    #region 数据定义

    public class ViewObj
    {
        public Button BtnMask;
        public RectTransform Bg;
        public Text TextDesc;
        
        public ViewObj(UIViewBase view)
        {
            BtnMask = view.GetCommon<Button>("BtnMask");
            Bg = view.GetCommon<RectTransform>("Bg");
            TextDesc = view.GetCommon<Text>("TextDesc");
        }
    }
    #endregion
}
