/*
 * Plays a dice animation that lights four character slots in turn, copies the lit name into the
 * centre slot, shows the current map state, then hides the panel and runs the caller's callback.
 * Init resets the slots and restarts the RandomAnimation coroutine, which walks two full laps plus
 * diceNum steps and slows down over the last three.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Panel_ResMapDiceAnimation : MonoBehaviour
{
    public class ItemObj
    {
        public Text TextName;
        public Image Bg;
        public ItemObj(UIViewBase view)
        {
            TextName = view.GetCommon<Text>("TextName");
            Bg = view.GetCommon<Image>("Bg");
        }
    }

    public class ViewObj
    {
        public ItemObj NPCItem0;
        public ItemObj NPCItem1;
        public ItemObj NPCItem2;
        public ItemObj NPCItem3;
        /// <summary>
        /// The centre slot is kept out of ListNPCItem. It is never highlighted and only mirrors the
        /// lit name.
        /// </summary>
        public ItemObj NPCItemC;
        public Text TextState;

        public List<ItemObj> ListNPCItem = null;
        public ViewObj(UIViewBase view)
        {
            NPCItem0 = new ItemObj(view.GetCommon<UIViewBase>("NPCItem0"));
            NPCItem1 = new ItemObj(view.GetCommon<UIViewBase>("NPCItem1"));
            NPCItem2 = new ItemObj(view.GetCommon<UIViewBase>("NPCItem2"));
            NPCItem3 = new ItemObj(view.GetCommon<UIViewBase>("NPCItem3"));
            NPCItemC = new ItemObj(view.GetCommon<UIViewBase>("NPCItemC"));
            ListNPCItem = new List<ItemObj>();
            ListNPCItem.Add(NPCItem0);
            ListNPCItem.Add(NPCItem1);
            ListNPCItem.Add(NPCItem2);
            ListNPCItem.Add(NPCItem3);
            TextState = view.GetCommon<Text>("TextState");
        }
    }

    ViewObj mViewObj = null;

    List<ItemObj> mListNPCItem = null;
    System.Action mCallBack;
    Color mTurnColor = new Color(141f / 255, 246f / 255, 40f / 255);

    int mCurIndex = 0;

    public void Init(int diceNum, int curState, System.Action callBack)
    {
        mCallBack = callBack;

        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_ResourceMap, transform, false);

        gameObject.SetActive(true);

        if (mViewObj == null)
        {
            mViewObj = new ViewObj(gameObject.GetComponent<UIViewBase>());
        }

        mListNPCItem = mViewObj.ListNPCItem;

        // The centre slot shows a placeholder until the first step of the animation.
        mViewObj.NPCItemC.TextName.text = "？";

        for (int i = 0; i < mListNPCItem.Count; ++i)
        {
            mListNPCItem[i].Bg.color = Color.white;
        }

        string desc = ResourceMapEvent.GetDesc(curState);

        // An empty state description is replaced with placeholder text.
        if (desc.Length == 0)
            desc = "无";
        mViewObj.TextState.text = string.Format("本次状态:{0}", desc);


        TDebug.LogFormat("dice{0}", diceNum);

        // Stopping any earlier run keeps two animations from recolouring the same slots at once.
        this.StopAllCoroutines();
        this.StartCoroutine(RandomAnimation(diceNum));
    }

    IEnumerator RandomAnimation(int endIndex)
    {
        yield return new WaitForSeconds(0.2f);

        ItemObj lastObj = null;
        mCurIndex = 0;

        // With four slots and diceNum 3, length is 11. The last i is 10, and 10 mod 4 = 2, so the
        // roll stops on slot 2. In general it stops on slot (diceNum − 1) mod 4.
        int length = mListNPCItem.Count * 2 + endIndex;
        for (int i = 0; i < length; i++)
        {
            // Mathf.Repeat wraps i into 0..Count−1, so the highlight loops around the slots.
            mCurIndex = (int)Mathf.Repeat(i, mListNPCItem.Count);
            mListNPCItem[mCurIndex].Bg.color = mTurnColor;
            mViewObj.NPCItemC.TextName.text = mListNPCItem[mCurIndex].TextName.text;

            // The previous slot is cleared after the new one is lit, so at most one slot is
            // highlighted.
            if (lastObj != null)
            {
                lastObj.Bg.color = Color.white;
            }

            lastObj = mListNPCItem[mCurIndex];

            // Steps are 0.09 s apart until the last three. Those wait 0.42 − 0.07 × remaining:
            // 0.21, 0.28 and then 0.35 s. The 0.1 floor is not reached for these.
            if (length - i > 3)
            {
                yield return new WaitForSeconds(0.09f);
            }
            else
            {
                int detla = length - i;
                yield return new WaitForSeconds(Mathf.Max(0.42f - detla * 0.07f, 0.1f));
            }
        }

        // The final slot stays lit during this pause. It is reset to white only by the next Init.
        yield return new WaitForSeconds(0.5f);

        gameObject.SetActive(false);

        // The callback runs after the panel is hidden.
        if (mCallBack != null)
        {
            mCallBack();
        }
    }
}
