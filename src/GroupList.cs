/*
 * Lists every known card as a row showing its stats and an "in group / held" count for the group
 * currently shown. Each card id owns a row view and a StringBuilder holding that count text.
 * OnShow must run before ShowGroup or the +/- buttons, because HaveUiChange edits text that OnShow
 * sets up. The +/- buttons change the group's card count in CardGroupModel, bounded by zero and by
 * the number held. Every count change raises OnValueChange with the group index. Selecting a row
 * shows that card's power details in a scroll view.
 */
using DG.Tweening;
using MyCardCore;
using MyCore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static CardDataModel;

public class GroupList : UguiExtend
{
    Dictionary<int, UguiExtend> m_DicInfo;
    Dictionary<int, StringBuilder> m_HaveStrB;
    GameObject m_InfoPrefab;
    Transform m_InfoRoot;
    int m_GroupIndex;
    int m_SelectId;
    MyEvent<int> m_OnValueChange;

    public MyEvent<int> OnValueChange
    {
        get
        {
            return m_OnValueChange;
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        m_OnValueChange = new MyEvent<int>();
        m_DicInfo = new Dictionary<int, UguiExtend>();
        m_HaveStrB = new Dictionary<int, StringBuilder>();
        m_InfoPrefab = CoreTool.Load<GameObject>("UguiPrefab/GroupInfoItem");
        m_InfoRoot = GameTool.GetChild(transform, Data.InfoRoot);

        // Rows and builders are keyed by card id, so both dictionaries always hold the same keys.
        foreach (int id in Singleton<CardDataModel>.Instance.AllId)
        {
            var card = Singleton<CardDataModel>.Instance.FindCard(id);

            var item = Instantiate(m_InfoPrefab, m_InfoRoot).AddComponent<UguiExtend>();

            m_DicInfo.Add(id, item);

            item.ChangeText("Level", card.Level.ToString());
            item.ChangeText("Name", card.Name);
            item.ChangeText("Atk", card.Atk.ToString());
            item.ChangeText("Life", $"{card.Alive}/{card.Life}");
            item.ChangeText("Power", card.PowerTitel);

            // Each row's Select button starts without its highlight, and its click is resolved
            // back to a card id through FindId.
            item.GetChild("Have/Select").NormalAlpha = 0;
            item.GetChild("Have/Select").MyButton.OnClick.AddListener(ClickSelect);
            item.GetChild("Have/Sub").MyButton.OnClick.AddListener(ClickSub);
            item.GetChild("Have/Add").MyButton.OnClick.AddListener(ClickAdd);

            m_HaveStrB.Add(id, new StringBuilder());
        }
    }

    public void OnShow()
    {
        foreach (var pair in m_DicInfo)
        {
            var strb = m_HaveStrB[pair.Key];
            // Each builder is reset to "0/<held>". For example, 5 held copies gives "0/5". The
            // part after the slash is left alone from then on.
            strb.Remove(0, strb.Length);
            strb.Append(0);
            strb.Append("/");
            strb.Append(Singleton<HoldCardModel>.Instance.GetNum(pair.Key));
            pair.Value.ChangeText("Have/ValueBg/Value", strb.ToString());
        }
    }

    public void ShowGroup(int index)
    {
        m_GroupIndex = index;
        // Refreshes the count on every row for the newly shown group. This raises OnValueChange
        // once per card.
        foreach (var id in m_DicInfo.Keys)
        {
            HaveUiChange(id);
        }
    }

    void ClickSelect(PointerEventData data)
    {
        int id = FindId("Have/Select", data.pointerPress);
        SelectItem(id);
    }

    void SelectItem(int id)
    {
        // On the first selection m_SelectId may not be a key. The failed lookup is swallowed, so
        // the new highlight is still applied.
        try
        {
            m_DicInfo[m_SelectId].GetChild("Have/Select").NormalAlpha = 0;
        }
        catch { }

        m_SelectId = id;
        m_DicInfo[m_SelectId].GetChild("Have/Select").NormalAlpha = 1;
        ChangeText(Data.PowerText, Singleton<CardDataModel>.Instance.FindCard(id).PowerDetails);
        // A vertical normalized position of 1 scrolls the detail text back to its top.
        GetChild(Data.PowerTextView).ScrollRect.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// 更改牌组对应card 的 have信息
    /// </summary>
    void HaveUiChange(int id)
    {
        var group = Singleton<CardGroupModel>.Instance.AllGroups[m_GroupIndex];
        var str = m_HaveStrB[id];
        // Replaces everything before the slash with the group's count and keeps the held part.
        // With "0/5" and 3 in the group, the text becomes "3/5". The builder must already contain
        // a slash, which is why OnShow must run first.
        int slashIndex = str.ToString().IndexOf("/");
        str.Remove(0, slashIndex);
        str.Insert(0, group.GetCardNum(id));
        m_DicInfo[id].ChangeText("Have/ValueBg/Value", str.ToString());

        OnValueChange.Invoke(m_GroupIndex);
    }

    void ClickSub(PointerEventData data)
    {
        int id = FindId("Have/Sub", data.pointerPress);
        int num = Singleton<CardGroupModel>.Instance.AllGroups[m_GroupIndex].GetCardNum(id);
        num--;

        // A count cannot drop below zero.
        if (num < 0)
        {
            return;
        }
        Singleton<CardGroupModel>.Instance.CardChange(m_GroupIndex, id, num);
        HaveUiChange(id);
    }

    void ClickAdd(PointerEventData data)
    {
        int id = FindId("Have/Add", data.pointerPress);
        int num = Singleton<CardGroupModel>.Instance.AllGroups[m_GroupIndex].GetCardNum(id);
        num++;

        // A group cannot hold more copies than are owned. With 2 held and 2 already in the group,
        // Add does nothing.
        if (num > Singleton<HoldCardModel>.Instance.GetNum(id))
        {
            return;
        }
        Singleton<CardGroupModel>.Instance.CardChange(m_GroupIndex, id, num);
        HaveUiChange(id);
    }
    /// <summary>
    /// 由go找id
    /// </summary>
    int FindId(string key, GameObject go)
    {
        // Checks every row's child at the given path against the pressed object. Returns 0 if no
        // row matches.
        int id = 0;
        foreach (var pair in m_DicInfo)
        {
            if (pair.Value.GetChild(key).gameObject == go)
            {
                id = pair.Key;
                break;
            }
        }
        return id;
    }

    class Data
    {
        public const string InfoRoot = "GroupInfoItem/Viewport/Content";
        public const string PowerText = "PowerTextView/Viewport/PowerText";
        public const string PowerTextView = "PowerTextView";
    }
}
