/*
 * Shows a SpritePrefab's frames on a UI Image by setting overrideSprite every PlaySpd seconds from
 * one coroutine. Enabling the object or calling Play restarts at frame 0; only Normal playback
 * ends, after which EndType may act.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class PlayFrameBySpritePrefab : MonoBehaviour
{
	public bool PlayOnEnable = true;
	public Image MyImage;
	public float PlaySpd = 0.1f;
	public float EnableDelay = 0;
	public SpritePrefab SpritePrefab;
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
		// Stopping the earlier run keeps a single coroutine writing to the image.
		if (mAnimStartCor != null)
		{
			StopCoroutine(mAnimStartCor);
		}

		mAnimStartCor = this.AnimStart();
		StartCoroutine(mAnimStartCor);
	}

	public void Stop()
	{
		if (mAnimStartCor != null)
		{
			StopCoroutine(mAnimStartCor);
		}
	}
	
	public IEnumerator AnimStart()
	{
		// The image stays hidden while waiting, and a delay of 0.001 or less counts as none.
		if (EnableDelay > 0.001f)
		{
			MyImage.enabled = false;
			yield return new WaitForSeconds(EnableDelay);
			MyImage.enabled = true;
		}

		int index = 0;
		int startIndex = 0;
		int endIndex = this.SpritePrefab.SpriteList.Count - 1;
		switch (PlayType)
		{
		case PlayFrameType.Normal:
			while (index <= endIndex)
			{
					// Frames are fetched by their number as text, such as "0", "1", "2".
					MyImage.overrideSprite = this.SpritePrefab.GetSprite(index.ToString());
					yield return new WaitForSeconds(PlaySpd);
					index ++;
			}
			break;
		case PlayFrameType.PingPong:
			int direction = 1;
			while (true)
			{
					MyImage.overrideSprite = this.SpritePrefab.GetSprite(index.ToString());
					if (index + direction > endIndex || index + direction < startIndex)
					{
						direction = -direction;
					}
					if (endIndex > startIndex)
					{
						index += direction;
					}
					yield return new WaitForSeconds(PlaySpd);
			}
		case PlayFrameType.Repeat:
			while (true)
			{
					MyImage.overrideSprite = this.SpritePrefab.GetSprite(index.ToString());
					// With four frames endIndex is 3, so the order is 0,1,2,3,0,1 and so on.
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

		// Only Normal playback reaches this; with an empty list endIndex is -1, so the loop is
		// skipped and this runs at once.
		switch (EndType)
		{
		case PlayFrameEndType.Disable:
			this.gameObject.SetActive(false);
			break;
		case PlayFrameEndType.Destroy:
			Destroy(this.gameObject);
			break;
		}
	}
}
