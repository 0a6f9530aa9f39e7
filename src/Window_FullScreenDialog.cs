/*
 * Shows a full-screen story text with a typewriter effect and closes itself with an eye-blink
 * effect once the player taps after the text has finished. OpenWindow builds the view cache once,
 * then Init hides the continue hint and starts the writer. While the text is still writing,
 * tapping the background sets the writer to 40 characters per second. When writing ends, ShowOver
 * shows the hint and binds the background to CloseWin.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Window_FullScreenDialog : WindowBase
{	
    private ViewObj mViewObj;

    public void OpenWindow() 
    {
		if( mViewObj == null )
			mViewObj = new ViewObj(mViewBase);

		OpenWin ();
        Init();
    }

    void Init()
    {
        mViewObj.ContinueTipsText.gameObject.SetActive(false);
        // The background is unbound here, so a tap before the writer starts cannot close the
        // window.
        mViewObj.StoryBgBtn.SetOnAduioClick(null);
        this.OpenChooseSexIntroduce(LobbyDialogue.GetDescStr("desc_enter_fairy"), ShowOver);
    }

    public void ShowOver()
    {
        mViewObj.ContinueTipsText.gameObject.SetActive(true);
        mViewObj.StoryBgBtn.SetOnAduioClick(CloseWin);
    }

    public void CloseWin()
    {
		// On the first close, an EyeBlinkEffect is added to the UI camera and its settings are
		// copied from the pooled "UIBlink" effect, whose object is then destroyed. Later closes
		// re-enable and replay the component already on the camera.
		EyeBlinkEffect effect = UIRootMgr.Instance.MyUICam.gameObject.GetComponent<EyeBlinkEffect>();
		if( effect == null ) //第一次播放
		{
			DestroySelf blink = GameAssetsPool.Instance.GetEffect("UIBlink");
			EyeBlinkEffect hook = blink.GetComponent<EyeBlinkEffect>();

            effect = UIRootMgr.Instance.MyUICam.gameObject.CheckAddComponent<EyeBlinkEffect>();
			effect.Copy(hook);
			effect.Play();
			
			Object.Destroy(blink.gameObject);
		}
		else
		{
			effect.enabled = true;
			effect.Play();
		}
		
		CloseWindow();
    }

    #region 开场说明

    private void OpenChooseSexIntroduce(string content, System.Action overCallback)
    {
        mViewObj.ContinueTipsText.transform.gameObject.SetActive(false);
        mViewObj.DescText.StartWriter(content, overCallback);

        // This tap handler only raises the writing speed; closing waits for ShowOver to rebind the
        // button.
        mViewObj.StoryBgBtn.SetOnClick(()=>
            {
                mViewObj.DescText.SetCurCharsPerSecond(40);
            }
        );
    }

    #endregion

    public class ViewObj
    {
        public TypewriterEffect DescText;
        public Text ContinueTipsText;
        public Button StoryBgBtn;

        public ViewObj(UIViewBase view)
        {
            if (DescText != null) return;

            DescText = view.GetCommon<GameObject>("DescText").CheckAddComponent<TypewriterEffect>();
            ContinueTipsText = view.GetCommon<Text>("ContinueTipsText");
            StoryBgBtn = view.GetCommon<Button>("StoryBgBtn");
        }
    }
}
