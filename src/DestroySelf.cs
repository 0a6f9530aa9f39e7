/*
 * An effect that removes itself: its object is destroyed LifeTime seconds after it starts.
 */
using UnityEngine;

public class DestroySelf : MonoBehaviour
{
    public float LifeTime = 2f;

    void Start()
    {
        Destroy(gameObject, LifeTime);
    }
}
