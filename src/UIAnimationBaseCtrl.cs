/*
 * A small UI animation on its element: DoSelfAnimation plays it from the start, a pop from a
 * smaller scale back to full size.
 */
using System.Collections;
using UnityEngine;

public class UIAnimationBaseCtrl : MonoBehaviour
{
    public float Duration = 0.3f;
    public float StartScale = 0.6f;

    public void DoSelfAnimation()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        StopAllCoroutines();
        StartCoroutine(Play());
    }

    private IEnumerator Play()
    {
        float passed = 0f;
        while (passed < Duration)
        {
            float s = Mathf.Lerp(StartScale, 1f, passed / Duration);
            transform.localScale = new Vector3(s, s, 1f);
            yield return null;
            passed += Time.deltaTime;
        }
        transform.localScale = Vector3.one;
    }
}
