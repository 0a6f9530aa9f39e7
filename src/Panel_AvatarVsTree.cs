/*
 * Draws the eight-player bracket: eight fixed slots filled in EightPlayerList order, with
 * connecting lines red along paths that players have advanced and black otherwise. InitPanel
 * builds TreeViewObj, holding the slots, and LineViewObj, holding the shared bracket lines under
 * the Line object, each once, then calls InitTree. InitTree resets every line to black, reds the
 * shared lines by EightRaceRound, then fills each slot's name, sect and knocked-out mark and reds
 * that slot's own lines only if its player has a non-negative Point. GetPlayerState separately
 * maps a slot, grade, round and point to win, loss or undecided.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Panel_AvatarVsTree : MonoBehaviour
{
    public class TreeViewObj
    {
        public GameObject Part_ItemRaceEnd0;
        public GameObject Part_ItemRaceEnd1;
        public GameObject Part_ItemRaceEnd2;
        public GameObject Part_ItemRaceEnd3;
        public GameObject Part_ItemRaceEnd4;
        public GameObject Part_ItemRaceEnd5;
        public GameObject Part_ItemRaceEnd6;
        public GameObject Part_ItemRaceEnd7;
        public GameObject Line;

        /// <summary>
        /// Slot order is fixed at 0-7 here, and InitTree pairs slot i with EightPlayerList[i].
        /// </summary>
        public List<TreeItemObj> ItemList;

        public TreeViewObj(UIViewBase view)
        {
            Part_ItemRaceEnd0 = view.GetCommon<GameObject>("Part_ItemRaceEnd0");
            Part_ItemRaceEnd1 = view.GetCommon<GameObject>("Part_ItemRaceEnd1");
            Part_ItemRaceEnd2 = view.GetCommon<GameObject>("Part_ItemRaceEnd2");
            Part_ItemRaceEnd3 = view.GetCommon<GameObject>("Part_ItemRaceEnd3");
            Part_ItemRaceEnd4 = view.GetCommon<GameObject>("Part_ItemRaceEnd4");
            Part_ItemRaceEnd5 = view.GetCommon<GameObject>("Part_ItemRaceEnd5");
            Part_ItemRaceEnd6 = view.GetCommon<GameObject>("Part_ItemRaceEnd6");
            Part_ItemRaceEnd7 = view.GetCommon<GameObject>("Part_ItemRaceEnd7");
            Line = view.GetCommon<GameObject>("Line");

            ItemList = new List<TreeItemObj>();
            ItemList.Add(new TreeItemObj(Part_ItemRaceEnd0.GetComponent<UIViewBase>()));
            ItemList.Add(new TreeItemObj(Part_ItemRaceEnd1.GetComponent<UIViewBase>()));
            ItemList.Add(new TreeItemObj(Part_ItemRaceEnd2.GetComponent<UIViewBase>()));
            ItemList.Add(new TreeItemObj(Part_ItemRaceEnd3.GetComponent<UIViewBase>()));
            ItemList.Add(new TreeItemObj(Part_ItemRaceEnd4.GetComponent<UIViewBase>()));
            ItemList.Add(new TreeItemObj(Part_ItemRaceEnd5.GetComponent<UIViewBase>()));
            ItemList.Add(new TreeItemObj(Part_ItemRaceEnd6.GetComponent<UIViewBase>()));
            ItemList.Add(new TreeItemObj(Part_ItemRaceEnd7.GetComponent<UIViewBase>()));
        }
    }

    /// <summary>
    /// Shared bracket lines, coloured in pairs by InitTree: Line00/01, Line10/11, Line20/21 and
    /// Line30/31 each join a group of two slots, and Line0/Line1 are coloured together.
    /// </summary>
    public class LineViewObj
    {
        public Image Line00;
        public Image Line01;
        public Image Line10;
        public Image Line11;
        public Image Line0;
        public Image Line20;
        public Image Line21;
        public Image Line30;
        public Image Line31;
        public Image Line1;

        public LineViewObj(UIViewBase view)
        {
            Line00 = view.GetCommon<Image>("Line00");
            Line01 = view.GetCommon<Image>("Line01");
            Line10 = view.GetCommon<Image>("Line10");
            Line11 = view.GetCommon<Image>("Line11");
            Line0 = view.GetCommon<Image>("Line0");
            Line20 = view.GetCommon<Image>("Line20");
            Line21 = view.GetCommon<Image>("Line21");
            Line30 = view.GetCommon<Image>("Line30");
            Line31 = view.GetCommon<Image>("Line31");
            Line1 = view.GetCommon<Image>("Line1");
        }
    }

    public class TreeItemObj
    {
        public Text TextSect0;
        public Text TextName0;
        public GameObject MarkBreakOut;
        public Image Line0;
        public Image Line1;

        public TreeItemObj(UIViewBase view)
        {
            TextSect0 = view.GetCommon<Text>("TextSect0");
            TextName0 = view.GetCommon<Text>("TextName0");
            MarkBreakOut = view.GetCommon<GameObject>("MarkBreakOut");
            Line0 = view.GetCommon<Image>("Line0");
            Line1 = view.GetCommon<Image>("Line1");
        }

        /// <summary>
        /// Fills one slot; a negative Point shows the knocked-out mark.
        /// </summary>
        public void ItemItem(BreakoutPlayer player)
        {
            TextSect0.text = Sect.GetSectName(player.Sect);
            TextName0.text = player.Name;
            MarkBreakOut.SetActive(player.Point < 0);
        }
    }

    private TreeViewObj mTreeViewObj;
    private LineViewObj mLineViewObj;
    public void InitPanel()
    {
        if (mTreeViewObj == null)
        {
            mTreeViewObj = new TreeViewObj(gameObject.GetComponent<UIViewBase>());
        }
        if (mLineViewObj == null)
        {
            // Built from the tree wrapper's Line object, so the tree wrapper has to exist first.
            mLineViewObj = new LineViewObj(mTreeViewObj.Line.GetComponent<UIViewBase>());
        }
        InitTree();
    }

    public enum PlayerState
    {
        None = 0,
        Win = 1,
        Lose = 2,
    }

    private void InitTree()
    {
        AvatarAccessor avatarAccessor = PlayerPrefsBridge.Instance.AvatarAccessor;
        List<BreakoutPlayer> eightPlayerList = avatarAccessor.EightPlayerList;
        int gradIndex = avatarAccessor.RaceMatchGradeIndex;
        int battleRound = avatarAccessor.EightRaceRound;
        List<TreeItemObj> itemList = mTreeViewObj.ItemList;
        // On a count mismatch nothing is redrawn; this also keeps eightPlayerList[i] in range in
        // the loop below.
        if(eightPlayerList.Count != itemList.Count)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("对阵信息获取失败", Color.black);
            return;
        }

        // Every line goes back to black first so a redraw after the round changes keeps no red
        // from the previous state.
        mLineViewObj.Line00.color = Color.black;
        mLineViewObj.Line01.color = Color.black;
        mLineViewObj.Line10.color = Color.black;
        mLineViewObj.Line11.color = Color.black;
        mLineViewObj.Line0.color = Color.black;
        mLineViewObj.Line20.color = Color.black;
        mLineViewObj.Line21.color = Color.black;
        mLineViewObj.Line30.color = Color.black;
        mLineViewObj.Line31.color = Color.black;
        mLineViewObj.Line1.color = Color.black;
        // Shared lines by round: rounds 0 and 1 none, 2 and 3 the groups of slots 0-3, 4 all four
        // groups, 5 the groups of slots 4-7, and 6 Line0 and Line1.
        switch(battleRound)
        {
            case 0:
                break;
            case 1:
                break;
            case 2:
            case 3:
                mLineViewObj.Line00.color = Color.red;
                mLineViewObj.Line01.color = Color.red;
                mLineViewObj.Line10.color = Color.red;
                mLineViewObj.Line11.color = Color.red;
                break;
            case 4:
                mLineViewObj.Line00.color = Color.red;
                mLineViewObj.Line01.color = Color.red;
                mLineViewObj.Line10.color = Color.red;
                mLineViewObj.Line11.color = Color.red;
                mLineViewObj.Line20.color = Color.red;
                mLineViewObj.Line21.color = Color.red;
                mLineViewObj.Line30.color = Color.red;
                mLineViewObj.Line31.color = Color.red;
                break;
            case 5:
                mLineViewObj.Line20.color = Color.red;
                mLineViewObj.Line21.color = Color.red;
                mLineViewObj.Line30.color = Color.red;
                mLineViewObj.Line31.color = Color.red;
                break;
            case 6:
                mLineViewObj.Line0.color = Color.red;
                mLineViewObj.Line1.color = Color.red;
                break;
        }
        for (int i = 0, count = itemList.Count; i < count; i++)
        {
            itemList[i].ItemItem(eightPlayerList[i]);
            // Slot lines are reset per slot for the same reason as the shared lines.
            itemList[i].Line0.color = Color.black;
            itemList[i].Line1.color = Color.black;
            // Only players with non-negative Point get red slot lines; others stay black.
            if(eightPlayerList[i].Point >= 0)
            {
                switch(battleRound)
                {
                    case 0:
                        break;
                    case 1:
                        break;
                    case 2:
                    case 3:
                        // Rounds 2 and 3 red only slots 0-3, round 5 only slots 4-7, and rounds 4
                        // and 6 every surviving slot.
                        if(i <= 3)
                        {
                            itemList[i].Line0.color = Color.red;
                            itemList[i].Line1.color = Color.red;
                        }
                        break;
                    case 4:
                        itemList[i].Line0.color = Color.red;
                        itemList[i].Line1.color = Color.red;
                        break;
                    case 5:
                        if (i >= 4)
                        {
                            itemList[i].Line0.color = Color.red;
                            itemList[i].Line1.color = Color.red;
                        }
                        break;
                    case 6:
                        itemList[i].Line0.color = Color.red;
                        itemList[i].Line1.color = Color.red;
                        // In round 6 a surviving player also reds the line of its group of two,
                        // e.g. slot 5 reds Line20 and Line21; groups with no survivor stay black.
                        if(i <= 1)
                        {
                            mLineViewObj.Line00.color = Color.red;
                            mLineViewObj.Line01.color = Color.red;
                        }
                        else if(i <= 3)
                        {
                            mLineViewObj.Line10.color = Color.red;
                            mLineViewObj.Line11.color = Color.red;
                        }
                        else if(i <= 5)
                        {
                            mLineViewObj.Line20.color = Color.red;
                            mLineViewObj.Line21.color = Color.red;
                        }
                        else
                        {
                            mLineViewObj.Line30.color = Color.red;
                            mLineViewObj.Line31.color = Color.red;
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// At grade index 4 a slot's bout is playerIndex / 2 and is decided only once battleRound
    /// exceeds it: slot 5 is bout 2, so battleRound 3 gives Win or Lose and battleRound 2 gives
    /// None. Other grades are always decided. Win needs a point above 0, so 0 gives Lose.
    /// </summary>
    private PlayerState GetPlayerState(int playerIndex, int gradIndex, int battleRound, int point)
    {
        PlayerState state = PlayerState.None;
        
        if (gradIndex == 4)
        {
            int matchIndex = (int)(playerIndex / 2);
            if (battleRound > matchIndex)
            {
                state = point > 0 ? PlayerState.Win : PlayerState.Lose;
            }
            else
            {
                state = PlayerState.None;
            }
        }
        else
        {
            state = point > 0 ? PlayerState.Win : PlayerState.Lose;
        }
        return state;
    }
}
