/*
 * Level-select screen that adds a GroupEditor and a LevelSelect to its own GameObject and caches
 * the index each one reports through OnSelect. Play looks up the cached group and level in
 * CardGroupModel and TestLevelModel and passes both to FightManager.GameStart.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using DG.Tweening;

using MyCore;

public class UILevelSelect : UiBase, I_ClickBack
{
    class Data
    {
        public const string BtnBack = "BtnBack";
        public const string BtnPlay = "BtnPlay";
    }

    GroupEditor m_GroupSelect;
    LevelSelect m_LevelSelect;

    int m_LevelIndex;
    int m_GroupIndex;
    //========================================

    protected override void OnAwake()
    {
        base.OnAwake();
        LayerHideOnShow.Add(Layer);

        // 添加组件
        m_GroupSelect = gameObject.AddComponent<GroupEditor>();
        m_LevelSelect = gameObject.AddComponent<LevelSelect>();

        // 按钮
        GetChild(Data.BtnBack).MyButton.OnClick.AddListener(ClickBack);

        // 选择回调
        m_GroupSelect.OnSelect.AddListener(
            (x) =>
            {
                m_GroupIndex = x;
            });
        // Registered in OnAwake, before OnShow calls m_LevelSelect.OnShow, so the selection
        // replayed there also updates m_LevelIndex.
        m_LevelSelect.OnSelect.AddListener(
            (x) =>
            {
                m_LevelIndex = x;
            });

        GetChild(Data.BtnPlay).MyButton.OnClick.AddListener(Play);
    }

    protected override void OnShow()
    {
        base.OnShow();

        UnitySingleton<AudioManager>.Instance.Play(E_Audio.LevelSelect);

        m_LevelSelect.OnShow();
        m_GroupSelect.OnShow();

        // Players with no wins yet are offered the picture tutorial, and the popup's callback
        // opens UiNoobImg.
        if (Singleton<PlayerModel>.Instance.WinCount == 0)
        {
            MsgPopFixedWidth.Set(E_MsgPopBtnType.Double, "要看图文教程吗？\n（可以在设置中随时查看，胜利后不再提示）", () =>
            {
                UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UiNoobImg);
            });

        }
    }

    /// <summary>
    /// Both indices start at 0 and change only through the OnSelect callbacks, so they must stay
    /// within AllGroups and All.
    /// </summary>
    public void Play()
    {
        UnitySingleton<FightManager>.Instance.GameStart(Singleton<CardGroupModel>.Instance.AllGroups[m_GroupIndex], Singleton<TestLevelModel>.Instance.All[m_LevelIndex]);
    }

    public void ClickBack()
    {
        UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UIMain);
    }
}
