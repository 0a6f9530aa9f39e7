/*
 * Defines the event kinds and the payload record sent with them. EvtItemData pairs an EvtType with
 * a listener type, an arbitrary object and up to five integers. Each constructor fills the
 * integers it receives in order and sets the rest to zero.
 */
using System;

namespace Common
{
    /// <summary>
    /// Members after PushItemOver take implicit values counting on from 22, so CallBoss is 23 and
    /// PrestigeTaskFinish is 26. Inserting a member in the middle shifts every later value.
    /// </summary>
    public enum EvtType
    {
        SimpleUpdate = 0,
        ExchangeSuccessful = 1,
        BuyRecoverSuccessful = 2,
        OpenWindow_Boss = 3,
        RefreshBag = 4,
        RefreshMap = 5,
        GettheItem = 6,
        GetPuzzle = 7,
        MaterialChage = 8,   //资源变化
        StuffTop = 9,   //替身信息发生变化
        StuffStatus = 10,
        StuffComp = 11,
        StuffBag = 12,
        ReplaceStuff = 13,
        StuffPeach = 14,
        OnGetTChangePageStatus = 15,
        StartGame = 16,
        EndGame = 17,
        EquipComp = 18,
        WBNMatOverFlow = 19,
        ChangeGuideStatus = 20,
        SuccessEnd = 21,
        PushItemOver = 22,
        CallBoss,
        Broadcast_UnLockActivity,
        ActivityChange,
        PrestigeTaskFinish,
        ProductFinish,
        LevelUp,
        FinishTravelEvent,
        TravelNewEvent,
    }

    public enum EvtListenerType
    {
        FreshBadge = 0,
        FreshUI = 1,
        FreshAll = 2,
        ProductFinish,
        CanRetreat,
        TravelNewEvent,
        TravelNewSite,
    }

    public class EvtItemData
    {
        public EvtType EventType { get; set; }
        public EvtListenerType Type { get; set; }
        public object Data { get; set; }
        /// <summary>
        /// Num through Num5 hold optional integer arguments in the order they are passed. Any
        /// integer not supplied stays 0, so a handler cannot tell a passed zero from an absent one.
        /// </summary>
        public int Num { get; set; }
        public int Num2 { get; set; }
        public int Num3 { get; set; }
        public int Num4 { get; set; }
        public int Num5 { get; set; }

        /// <summary>
        /// Only this constructor sets Type. The overloads that take integers leave it at its
        /// default, FreshBadge, because that member is 0.
        /// </summary>
        public EvtItemData(EvtType eType, object eData = null, EvtListenerType listenerType = EvtListenerType.FreshBadge)
        {
            EventType = eType;
            Data = eData;
            Type = listenerType;
            Num = Num2 = Num3 = Num4 = Num5 = 0;
        }

        public EvtItemData(EvtType eType, object eData, int data1)
        {
            EventType = eType;
            Data = eData;
            Num = data1;
            Num2 = Num3 = Num4 = Num5 = 0;
        }

        public EvtItemData(EvtType eType, object eData, int data1, int data2)
        {
            EventType = eType;
            Data = eData;
            Num = data1;
            Num2 = data2;
            Num3 = Num4 = Num5 = 0;
        }

        public EvtItemData(EvtType eType, object eData, int data1, int data2, int data3)
        {
            EventType = eType;
            Data = eData;
            Num = data1;
            Num2 = data2;
            Num3 = data3;
            Num4 = Num5 = 0;
        }

        public EvtItemData(EvtType eType, object eData, int data1, int data2, int data3, int data4)
        {
            EventType = eType;
            Data = eData;
            Num = data1;
            Num2 = data2;
            Num3 = data3;
            Num4 = data4;
            Num5 = 0;
        }

        public EvtItemData(EvtType eType, object eData, int data1, int data2, int data3, int data4, int data5)
        {
            EventType = eType;
            Data = eData;
            Num = data1;
            Num2 = data2;
            Num3 = data3;
            Num4 = data4;
            Num5 = data5;
        }
    }
}
