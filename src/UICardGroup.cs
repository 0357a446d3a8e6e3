/*
 * The deck editing screen creates a character panel, a group editor and a group list, then links
 * them: the editor's OnSelect index goes to both the list and the character panel, and list
 * changes call the editor's Refresh. On show, it plays this screen's audio and refreshes the list
 * before the editor. CharacterEditor shows the selected group's character and opens the character
 * screen for that group.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using MyCore;

/// <summary>
/// 卡组编辑界面
/// </summary>
public class UICardGroup : UiBase, I_ClickBack
{
    #region UI

    struct Data
    {
        public const string CharacterEditor = "CharacterEditor";
        public const string BtnBack = "BtnBack";
    }
    #endregion

    GroupEditor m_GroupEditor;

    GroupList m_GroupList;
    
    protected override void OnAwake()
    {
        base.OnAwake();

        //为了保持Group和Character总是相关的，将所有关于他们的引用行为都放在GroupEditor里面去了
        var characterEditor= GetChild(Data.CharacterEditor).gameObject
            .AddComponent<CharacterEditor>();//这里本不应该写死的，但现在只有一个

        m_GroupEditor = gameObject.AddComponent<GroupEditor>();
        m_GroupList = gameObject.AddComponent<GroupList>();

        //编辑器类的刷新
        m_GroupEditor.OnSelect.AddListener(m_GroupList.ShowGroup);

        // Set receives the selected group index, which it uses to look up the group's character.
        m_GroupEditor.OnSelect.AddListener(characterEditor.Set);

        //退出本界面
        GetChild(Data.BtnBack).MyButton.OnClick.AddListener(ClickBack );

        m_GroupList.OnValueChange.AddListener(m_GroupEditor.Refresh);
    }

    protected override void OnShow()
    {
        base.OnShow();

        UnitySingleton<AudioManager>.Instance.Play(E_Audio.CardGroup);

        m_GroupList.OnShow();
        m_GroupEditor.OnShow();
    }

    public void ClickBack()
    {
        // Leaving this screen returns to the main screen, not the battle menu.
        UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UIMain);
    }
}

public class CharacterEditor : UguiExtend
{
    struct Data
    {
        public const string Icon = "Icon";
        public const string CharacterInfo = "CharacterInfo";
        public const string BtnChangeCharacter = "BtnChangeCharacter";
    }

    /// <summary>
    /// Set stores this here, but nothing in CharacterEditor reads it back.
    /// </summary>
    int m_Id;
    int m_Index;

    protected override void OnAwake()
    {
        base.OnAwake();

        GetChild( Data.BtnChangeCharacter).MyButton.OnClick.AddListener(() =>
        {
            UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UiCharacter);

            // The character screen is shown first, then the current group index is dispatched so
            // the character screen knows which group to change.
            EventDispatcher.TriggerEvent(E_Message.SelectCardGroup, m_Index);
        });
    }

    public void Set(int index)
    {
        m_Index = index;

        // The index must be within AllGroups, or the list lookup throws.
        int id = Singleton<CardGroupModel>.Instance.AllGroups[m_Index].character;

        var info = Singleton<CharacterModel>.Instance.GetInfo(id);
        // The text shows name, affinity, the affinity needed to awaken (in smaller rich-text size)
        // and, on the next line, the power details.
        string msg = string.Format("{0}      {1}好感<size=30>(≧{2}觉醒)</size>\n{3}", info.name, info.save.gf, info.needGf,info.playerCard.PowerDetails);
        ChangeText(Data.CharacterInfo, msg);
        ChangeImage(Data.Icon, CoreTool.Load<Sprite>(info.iconPath));

        m_Id = id;
    }
}
