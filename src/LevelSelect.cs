/*
 * Builds a scrollable list of level items from TestLevelModel and keeps one level selected,
 * showing its details in the surrounding panel. Items are created in the model's order, so an
 * index into m_LevelItem is also an index into TestLevelModel.Instance.All. Clicks, dragging and
 * OnShow all go through SelectLevel, which stores the index in m_Index, raises OnSelect and
 * refreshes the info texts. During a drag the item nearest the viewport is highlighted without
 * scrolling. When the drag ends, the same index is selected again with scrolling, so the item
 * snaps to the centre.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using MyCore;

public class LevelSelect : UguiExtend
{
    class Data
    {
        public const string LevelView = "LevelView";

        public const string EnemyPoolNum = "EnemyPoolNum";
        public const string LoseNum = "LoseNum";
        public const string Prize = "Prize";
        public const string Power = "Power";

        public const string EnemyTipsView = "LevelInfo/Scroll View";
        public const string OncePrizeAddTips = "OncePrizeAddTips";
        public const string Icon = "LevelIcon";

        public class LevelItem
        {
            public const string Name = "Name";
        }
    }

    /// <summary>
    /// Raised from SelectLevel with the chosen level index, before the detail texts and highlight
    /// are updated.
    /// </summary>
    MyEvent<int> m_OnSelect;
    public MyEvent<int> OnSelect { get { return m_OnSelect; } }

    List<UguiExtend> m_LevelItem;
    /// <summary>
    /// Last selected index. It starts at 0, so an OnShow before any selection picks the first
    /// level.
    /// </summary>
    int m_Index;

    //=================
    //=================

    protected override void OnAwake()
    {
        base.OnAwake();

        m_OnSelect = new MyEvent<int>();
        m_LevelItem = new List<UguiExtend>();

        GameObject itemPrefab = CoreTool.Load<GameObject>("UguiPrefab/LevelItem");
        Transform content = GetChild(Data.LevelView).ScrollRect.content.transform;
        int i = 0;
        foreach (LevelData data in Singleton<TestLevelModel>.Instance.All)
        {
            UguiExtend itemEx = Instantiate(itemPrefab, content).AddComponent<UguiExtend>();
            m_LevelItem.Add(itemEx);

            itemEx.ChangeText(Data.LevelItem.Name, data.name);

            // ClickSelect is an iterator, so i++ is evaluated here and each button keeps its own
            // index. SelectLevel runs only when the listener enumerates the returned sequence.
            itemEx.MyButton.OnClick.AddListener(ClickSelect(i++));
        }

        // 选单滚动：按钮点击时才滚动，并且滚动结束后进行居中选择
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetChild(Data.LevelView).ScrollRect.content);
        // The layout rebuild above gives the items their final positions before any drag measures
        // their distance to the viewport.
        GetChild(Data.LevelView).MyDrag.EnableDefaultMove = false;
        GetChild(Data.LevelView).MyDrag.OnDrag.AddListener(LevelViewOnDrag);
        GetChild(Data.LevelView).MyDrag.OnEndDrag.AddListener(() => SelectLevel(m_Index));
    }

    /// <summary>
    /// Finds the item whose world y is closest to the viewport's y. A tie keeps the lower index
    /// because the comparison is strict. Example: a viewport at y 100 with items at 130, 95 and 60
    /// gives distances 30, 5 and 40, so index 1 is selected, without scrolling.
    /// </summary>
    void LevelViewOnDrag()
    {
        var viewportPosY = GetChild(Data.LevelView).ScrollRect.viewport.transform.position.y;
        var minIndex = 0;
        for (int i = 1; i < m_LevelItem.Count; i++)
        {
            if (Mathf.Abs(m_LevelItem[minIndex].transform.position.y - viewportPosY) > Mathf.Abs(m_LevelItem[i].transform.position.y - viewportPosY))
            {
                minIndex = i;
            }
        }

        SelectLevel(minIndex, false);
    }

    IEnumerable ClickSelect(int i)
    {
        SelectLevel(i);
        yield break;
    }

    /// <summary>
    /// move decides whether the list scrolls the item to the centre. index must be valid in both
    /// m_LevelItem and TestLevelModel.Instance.All.
    /// </summary>
    void SelectLevel(int index, bool move=true)
    {
        m_Index = index;
        // A value of 1 puts the tips scroll view back at its top for the new level.
        GetChild(Data.EnemyTipsView).ScrollRect.verticalNormalizedPosition = 1;
        OnSelect.Invoke(index);
        for (int i = 0; i < m_LevelItem.Count; i++)
        {
            // The selected item is drawn fully opaque and every other item at half alpha.
            if (i == index)
            {
                m_LevelItem[i].NormalAlpha = 1;
            }
            else
            {
                m_LevelItem[i].NormalAlpha = 0.5f;
            }
        }

        if (move)
        {
            GetChild(Data.LevelView).ScrollToViewCenter(m_LevelItem[index]);
        }

        LevelData levelData = Singleton<TestLevelModel>.Instance.All[index];
        GetChild(Data.EnemyTipsView).ChangeText(levelData.tips);
        ChangeText(Data.LoseNum, levelData.loseNum.ToString());
        ChangeText(Data.Prize, levelData.prize.ToString());
        ChangeText(Data.EnemyPoolNum, levelData.groupSum.ToString());
        ChangeImage(Data.Icon, CoreTool.Load<Sprite>(levelData.icon));
        // A level with no entry in DicWinCount shows the first-win hint and gets a ×3 marker
        // appended to the prize text, which was set for this level just above.
        if (Singleton<PlayerModel>.Instance.DicWinCount.ContainsKey(levelData.id))
        {
            GetChild(Data.OncePrizeAddTips).SetActive(false);
        }
        else
        {
            GetChild(Data.OncePrizeAddTips).SetActive(true);
            TextAdd(Data.Prize, "<color=yellow>×3</color>");
        }

        // A null or empty powerRaw hides the power label entirely.
        if (string.IsNullOrEmpty(levelData.powerRaw))
        {
            GetChild(Data.Power).gameObject.SetActive(false);
        }
        else
        {
            ChangeText(Data.Power, levelData.powerRaw);
            GetChild(Data.Power).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Reapplies the remembered selection, so the details and OnSelect listeners match m_Index each
    /// time the screen opens.
    /// </summary>
    public void OnShow()
    {
        SelectLevel(m_Index);
    }
}
