/*
 * Shows a pet's evolution result: the old and new names, plus every skill in the new pet's skill
 * array at a slot where the old pet had no skill or a different one. The OK button closes the
 * window, and the level-up sound plays on open.
 */
#define NET_TEST
using UnityEngine;
using UnityEngine.UI;

public class Window_PetLevelUp : WindowBase
{
    public class ViewObj
    {
        public Text TextNameOld;
        public Text TextNameNew;
        public Text TextSpellDesc;
        public Button BtnOk;

        public ViewObj(UIViewBase view)
        {
            this.TextNameOld = view.GetCommon<Text>("TextNameOld");
            this.TextNameNew = view.GetCommon<Text>("TextNameNew");
            this.TextSpellDesc = view.GetCommon<Text>("TextSpellDesc");
            this.BtnOk = view.GetCommon<Button>("BtnOk");
        }
    }

    private ViewObj mViewObj;

    public void OpenWindow(Pet oldPet, Pet newPet)
    {
        if (mViewObj == null)
        {
            this.mViewObj = new ViewObj(this.mViewBase);
        }

        OpenWin();

        Init(oldPet, newPet);
    }

    void Init(Pet oldPet,Pet newPet)
    {
        mViewObj.TextNameOld.text = oldPet.Name;
        mViewObj.TextNameNew.text = newPet.Name;

        string desc = string.Empty;

        // 显示新增的技能
        {
            // Compares slot by slot; old skills [5, 7] and new [5, 9, 11] list the skills in slots
            // 1 and 2, joined with CRLF as name：desc.
            for (int i = 0; i < newPet.Skill.Length; i++)
            {
                if (i > oldPet.Skill.Length-1 || newPet.Skill[i] != oldPet.Skill[i])
                {
                    Spell spell = Spell.SpellFetcher.GetSpellByCopy(newPet.Skill[i]);

                    if(desc != string.Empty)
                    {
                        desc += "\r\n";
                    }

                    desc += string.Format("{0}：{1}", spell.Name, spell.Desc);
                }
            }
        }

        mViewObj.TextSpellDesc.text = desc;

        mViewObj.BtnOk.SetOnAduioClick(() =>
        {
            CloseWindow();
        });

        AudioMgr.Instance.PlayeAudio(AudioName.Audio_LevelUp);
    }

    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        base.CloseWindow(actionType);
    }
}
