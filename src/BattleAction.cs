/*
 * Plays the current battle record on the battle window: Start readies both fighters and the skip
 * count-down and, a moment later, starts the battle log; Doing plays the rounds one action at a
 * time, narrating each from PVEDialogue and striking the fighter it aims at, and sets both sides'
 * life at each round's end; when the rounds are done the window waits for the result and End shows
 * it, or goes on to the next match. Skipping sets IsOver, which stops the rounds. The time an
 * action takes shrinks with BattleMgr.PLAY_TIME_RATIO and PLAY_TIME_SCALE.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleAction
{
    private const float LogDelayTime = 1f;
    private const float ActionTime = 1f;

    public int CurRound;
    public bool IsWaitRecord;
    public bool IsOver;

    private Part_BattleRole mMyRole;
    private Part_BattleRole mEnemyRole;

    private static float Speed
    {
        get { return Mathf.Max(BattleMgr.PLAY_TIME_RATIO * BattleMgr.PLAY_TIME_SCALE, 0.01f); }
    }

    public void Start(Part_BattleRole myRole, Part_BattleRole enemyRole)
    {
        mMyRole = myRole;
        mEnemyRole = enemyRole;
        CurRound = 0;
        IsOver = false;
        IsWaitRecord = true;
        Window_Battle.Instance.SkipTimeDown(BattleMgr.Instance.CurRecord.CurMatchIndex > 0);
        Window_Battle.Instance.StartCoroutine(LogDelayCor());
    }

    private IEnumerator LogDelayCor()
    {
        yield return new WaitForSeconds(LogDelayTime / Speed);
        Window_Battle.Instance.StartBattleLog();
    }

    public void Doing()
    {
        IsWaitRecord = false;
        Window_Battle.Instance.StartCoroutine(RoundCor(BattleMgr.Instance.CurRecord));
    }

    private IEnumerator RoundCor(BattleRecordStr record)
    {
        Window_Battle win = Window_Battle.Instance;
        for (int i = 0; i < record.RoundList.Count; i++)
        {
            CurRound = i + 1;
            win.AppendDecs(string.Format("\n第{0}回合", CurRound));
            foreach (RecordActionStr action in record.GetRoundActions(i))
            {
                if (IsOver)
                {
                    yield break;
                }
                PlayAction(win, action);
                yield return new WaitForSeconds(ActionTime / Speed);
            }
            if (IsOver)
            {
                yield break;
            }
            mMyRole.SetHp(record.RoundList[i].MyRoundOverHp);
            mEnemyRole.SetHp(record.RoundList[i].EnemyRoundOverHp);
        }
        win.StartWaitEnd();
    }

    private void PlayAction(Window_Battle win, RecordActionStr action)
    {
        Part_BattleRole self = win.GetBattleRole(action.GetValueTryInt(BattleDescType.self));
        Part_BattleRole aim = win.GetTargetRole(action, self);
        int dmg = action.GetValueTryInt(BattleDescType.dmg);
        Spell spell = Spell.SpellFetcher.GetSpellByNoCopy(action.GetValueTryInt(BattleDescType.spell));
        PVEDialogue dialogue = PVEDialogue.PVEDialogueFetcher.GetPVEDialogueByTypeByCopyRandom(action.LoggerType, 0, false);
        if (dialogue != null)
        {
            win.AppendDecs("\n" + string.Format(dialogue.Desc, win.GetRoleName(self), spell == null ? string.Empty : spell.ColorName, win.GetRoleName(aim), dmg));
        }
        if (dmg > 0)
        {
            aim.OnDamage(dmg);
        }
    }

    /// <summary>The rounds are played and the result is known: the next match, or the end.</summary>
    public void End()
    {
        if (IsOver)
        {
            return;
        }
        IsOver = true;
        if (BattleMgr.Instance.HaveNextMatch())
        {
            BattleMgr.Instance.NextMatch();
            Window_Battle.Instance.Init(true);
            return;
        }
        Window_Battle.Instance.ShowBattleEnd(BattleMgr.Instance.GetWinnerFlag() == 1 ? BattleResultType.Win : BattleResultType.Fail);
    }
}
