/*
 * The panel of a battle fought by hand: it shows the round and the spells the hero carries while
 * the player's turn waits for its battle log, and hides when the log comes or the battle ends. The
 * battles the game starts now are all auto battles (BattleType), so it stays hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Panel_BattleHand : MonoBehaviour
{
    private Text mTextRound;
    private Text mTextSpell;

    public void Init(List<Spell> spellList, int round, Window_Battle win)
    {
        if (mTextRound == null)
        {
            UIViewBase view = GetComponent<UIViewBase>();
            mTextRound = view.GetCommon<Text>("TextRound");
            mTextSpell = view.GetCommon<Text>("TextSpell");
        }
        List<string> names = new List<string>();
        foreach (Spell spell in spellList)
        {
            names.Add(spell.Name);
        }
        mTextRound.text = string.Format("第{0}回合", round + 1);
        mTextSpell.text = string.Join("、", names.ToArray());
        gameObject.SetActive(true);
    }

    public void GetBattleLog()
    {
        gameObject.SetActive(false);
    }

    public void BattleEnd()
    {
        gameObject.SetActive(false);
    }
}
