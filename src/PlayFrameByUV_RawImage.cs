/*
 * Shows frames on a RawImage by moving its uvRect texture window, through overrides of
 * PlayFrameByUVBase's texture, scale and offset methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayFrameByUV_RawImage : PlayFrameByUVBase
{
	public RawImage m_RawImage;

	void Awake()
	{
		if (m_RawImage == null)
		{
			m_RawImage = this.GetComponent<RawImage>();
		}
	}
	
	public override void SetTexture(Texture tex)
	{
		m_RawImage.texture = tex;
	}
	
	public override void SetTextureScale(Vector2 scale)
	{
		// Keeps the current offset, so scale and offset can be set in either order.
		m_RawImage.uvRect = new Rect(m_RawImage.uvRect.position, scale);
	}
	
	public override void SetTextureOffst(Vector2 num)
	{
		m_RawImage.uvRect = new Rect(num, m_RawImage.uvRect.size);
	}
}
