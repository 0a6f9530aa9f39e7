/*
 * Tracks how many small events of one travel event are finished. The copy constructor copies both
 * fields and throws on a null origin.
 */
using UnityEngine;

public class TravelEventProgress
{
    public int TravelEventID = 0;
    public int FinishSmallEventNum = 0;
    public TravelEventProgress(TravelEventProgress origin)
    {
        TravelEventID = origin.TravelEventID;
        FinishSmallEventNum = origin.FinishSmallEventNum;
    }
    public TravelEventProgress()
    { }
}
