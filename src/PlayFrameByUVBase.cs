/*
 * Plays a sprite sheet (Columns by Rows frames on one texture) by moving the texture window one
 * frame every PlaySpd seconds, left to right and top to bottom, over and over. How the window is
 * shown is the subclass's (SetTexture, SetTextureScale, SetTextureOffst).
 */
using UnityEngine;

public class PlayFrameByUVBase : MonoBehaviour
{
    public Texture SheetTexture;
    public int Columns = 1;
    public int Rows = 1;
    public float PlaySpd = 0.1f;

    private int mFrame;
    private float mPassed;

    void Start()
    {
        if (SheetTexture != null)
        {
            SetTexture(SheetTexture);
        }
        SetTextureScale(new Vector2(1f / Columns, 1f / Rows));
        ShowFrame();
    }

    void Update()
    {
        mPassed += Time.deltaTime;
        if (mPassed < PlaySpd)
        {
            return;
        }
        mPassed -= PlaySpd;
        mFrame = (mFrame + 1) % (Columns * Rows);
        ShowFrame();
    }

    private void ShowFrame()
    {
        int col = mFrame % Columns;
        int row = mFrame / Columns;
        SetTextureOffst(new Vector2((float)col / Columns, 1f - (float)(row + 1) / Rows));
    }

    public virtual void SetTexture(Texture tex)
    {
    }

    public virtual void SetTextureScale(Vector2 scale)
    {
    }

    public virtual void SetTextureOffst(Vector2 num)
    {
    }
}
