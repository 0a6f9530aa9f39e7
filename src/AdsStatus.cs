/*
 * Outcome that an IAdsSDK.PlayAds callback reports, where 0 means success.
 */
using UnityEngine;

public enum AdsStatus
{
    Success = 0,
    NoneAds = 1,
    Pause = 2,
    Error = 3
}
