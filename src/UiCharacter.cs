/*
 * Lets the player browse the characters in CharacterModel and assign one to the card group chosen
 * elsewhere. A SelectCardGroup message sets the group and starts browsing at that group's current
 * character. Left and right step through the list with wrap-around. OK writes the shown character
 * into the group and returns to the card-group screen.
 */
using UnityEngine;
using MyCore;

public class UiCharacter : UiBase, I_ClickBack
{
    class Data
    {
        public const string Icon = "Icon";
        public const string Name = "Name";
        public const string Detail = "Detail";
        public const string PowerDetail = "PowerDetail";
        public const string BtnLeft = "BtnLeft";
        public const string BtnRight = "BtnRight";
        public const string BtnOk = "BtnOk";
        public const string BtnGfTips = "BtnGfTips";
    }
    int m_GroupIndex;
    int m_Index;
    int m_Id;
    protected override void OnAwake()
    {
        base.OnAwake();
        {
            GetChild(Data.BtnLeft).MyButton.OnClick.AddListener(ClickLeft);
            GetChild(Data.BtnRight).MyButton.OnClick.AddListener(ClickRight);
            GetChild(Data.BtnOk).MyButton.OnClick.AddListener(() =>
            {
                Singleton<CardGroupModel>.Instance.ChangeCharacter(m_GroupIndex, m_Id);
                UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UICardGroup);
            });
            GetChild(Data.BtnGfTips).MyButton.OnClick.AddListener(() =>
            {
                MsgPopFullWidth.Set(E_MsgPopBtnType.Ok, "关于好感", CoreTool.Load<TextAsset>("Txt/关于好感").text, null, null);
            });
        }

        // The group index comes only from this message, so OK applies to whichever group was last
        // announced.
        EventDispatcher.AddListener<int>(E_Message.SelectCardGroup, SelectCardGroup);
        UIGaussianBlurLayer.Add(RawImage);
    }

    void SelectCardGroup(int groupIndex)
    {
        m_GroupIndex = groupIndex;
        // Turns the group's stored character id into a list position so that left and right can
        // step from it.
        m_Index = Singleton<CharacterModel>.Instance.GetIndex(Singleton<CardGroupModel>.Instance.AllGroups[groupIndex].character);
        Refresh();
    }

    void Refresh()
    {
        var info = Singleton<CharacterModel>.Instance.m_ListCharacter[m_Index];
        // m_Id tracks the character on display, and that is what OK saves.
        m_Id = info.id;
        ChangeText(Data.Name, info.name);
        ChangeText(Data.Detail, info.detail);
        ChangeImage(Data.Icon, CoreTool.Load<Sprite>(info.iconPath));

        string powerDetail = $"好感{info.save.gf}（≧{info.needGf}好感觉醒技能）\n";
        // The skill counts as awakened once the stored gf reaches needGf. For example, gf 5 with
        // needGf 10 shows the sealed line.
        if (info.save.gf >= info.needGf)
        {
            powerDetail += "<size=40>————☆已觉醒★————</size>\n";
        }
        else
        {
            powerDetail += "<size=40>————封印————</size>\n";
        }
        powerDetail += info.playerCard.PowerDetails;
        ChangeText(Data.PowerDetail, powerDetail);
    }

    void ClickLeft()
    {
        // Wraps around. With 4 characters, going left from 0 lands on 3.
        m_Index--;
        if (m_Index < 0)
        {
            m_Index = Singleton<CharacterModel>.Instance.m_ListCharacter.Count - 1;
        }
        Refresh();
    }

    void ClickRight()
    {
        // Going right from the last index wraps back to 0.
        m_Index++;
        if (m_Index >= Singleton<CharacterModel>.Instance.m_ListCharacter.Count)
        {
            m_Index = 0;
        }
        Refresh();
    }

    protected override void OnShow()
    {
        base.OnShow();
        UIGaussianBlurLayer.Refresh();
    }
    public void ClickBack()
    {
        UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UICardGroup);
    }
}
