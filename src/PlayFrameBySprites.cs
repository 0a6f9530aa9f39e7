/*
 * Shows the sprites in SpriteList, in list order, on a UI Image, changing overrideSprite every
 * PlaySpd seconds from one coroutine. Each enable or Play call starts again at index 0; PingPong
 * and Repeat never finish, so only Normal reaches EndType.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PlayFrameBySprites : MonoBehaviour
{
	public bool PlayOnEnable = true;
	public Image MyImage;
	public float PlaySpd = 0.1f;
	public float EnableDelay = 0;
	public List<Sprite> SpriteList;
	public PlayFrameType PlayType = PlayFrameType.Normal;
	public PlayFrameEndType EndType = PlayFrameEndType.None;
	
	IEnumerator mAnimStartCor;
	
	void OnEnable()
	{
		if (PlayOnEnable)
		{
			this.Init();
		}
	}
	
	void Init()
	{
		if (MyImage == null)
		{
			MyImage = this.GetComponent<Image>();
		}
		
		Play();
	}
	
	public void Play()
	{
		// Without this, a second Play would leave two coroutines switching the same image.
		if (mAnimStartCor != null)
		{
			StopCoroutine(mAnimStartCor);
		}

		mAnimStartCor = this.AnimStart();
		StartCoroutine(mAnimStartCor);
	}
	
	public void Stop()
	{
		// The last frame set stays on the image.
		if (mAnimStartCor != null)
		{
			StopCoroutine(mAnimStartCor);
		}
	}
	
	public IEnumerator AnimStart()
	{
		// During the delay the image is disabled, so nothing shows until the first frame.
		if (EnableDelay > 0.001f)
		{
			MyImage.enabled = false;
			yield return new WaitForSeconds(EnableDelay);
			MyImage.enabled = true;
		}
		
		int index = 0;
		int startIndex = 0;
		int endIndex = SpriteList.Count - 1;
		switch (PlayType)
		{
		case PlayFrameType.Normal:
			while (index <= endIndex)
			{
				MyImage.overrideSprite = SpriteList[index];
				yield return new WaitForSeconds(PlaySpd);
				index ++;
			}
			break;
		case PlayFrameType.PingPong:
			int direction = 1;
			while (true)
			{
				MyImage.overrideSprite = SpriteList[index];
				if (endIndex > startIndex)
				{
					if (index + direction > endIndex || index + direction < startIndex)
					{
						direction = -direction;
					}
					index += direction;
				}
				yield return new WaitForSeconds(PlaySpd);
			}
		case PlayFrameType.Repeat:
			while (true)
			{
				MyImage.overrideSprite = SpriteList[index];
				// Wrapping from endIndex back to startIndex restarts the list: three sprites give
				// 0,1,2,0,1,2.
				if (index == endIndex)
				{
					index = startIndex;
				}
				else
				{
					index ++;
				}
				yield return new WaitForSeconds(PlaySpd);
			}
		}

		switch (EndType)
		{
		case PlayFrameEndType.Disable:
			// With PlayOnEnable set, activating the object again replays the animation from the
			// start.
			this.gameObject.SetActive(false);
			break;
		case PlayFrameEndType.Destroy:
			Destroy(this.gameObject);
			break;
		}
	}
}
