/*
 * The client's copy of the role's idle travel: the site travelled (TravelIdx) and its start, the
 * sites whose travel was finished (filled by the FinishedTravelMap pull), and the next event the
 * travel meets and when.
 */
using System.Collections.Generic;

public class TravelAccessor
{
    public int TravelIdx;
    public long StartTime;
    public List<int> FinishedTravelList = new List<int>();
    public bool IsInitFinishTravel;
    public int NextEvent;
    public long NextEventTime;
}
