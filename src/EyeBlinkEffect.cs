/*
 * The eye-blink transition on the UI camera: the view closes like an eyelid and opens again over
 * Duration seconds. Openness goes 1 → 0 → 1; the effect turns itself off when done. Copy takes
 * another effect's settings (the "UIBlink" effect prefab's).
 */
using System.Collections;
using UnityEngine;

public class EyeBlinkEffect : MonoBehaviour
{
    public float Duration = 1.2f;
    public float Openness = 1f;

    public void Copy(EyeBlinkEffect other)
    {
        Duration = other.Duration;
    }

    public void Play()
    {
        StopAllCoroutines();
        StartCoroutine(Blink());
    }

    private IEnumerator Blink()
    {
        float passed = 0f;
        while (passed < Duration)
        {
            Openness = Mathf.Abs(1f - 2f * passed / Duration);
            yield return null;
            passed += Time.deltaTime;
        }
        Openness = 1f;
        enabled = false;
    }
}
