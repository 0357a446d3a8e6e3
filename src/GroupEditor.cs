/*
 * Shows the card groups from CardGroupModel as a list of pooled item views and keeps one of them
 * marked as selected. Refresh fills one view per group, reusing views made earlier and hiding the
 * spare ones, then re-applies the selection. Selecting raises OnSelect with the new index. The
 * remove, rename, create and clone buttons change the model at the selected index, and the list is
 * redrawn or patched afterwards. m_GroupIndex is the state shared by all of these and must stay a
 * valid index into both the groups and the item views.
 */
using DG.Tweening;
using MyCardCore;
using MyCore;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GroupEditor : UguiExtend
{
    private GameObject m_GroupItemPrefab;
    private Transform m_GroupItemRoot;
    private List<UguiExtend> m_GroupItems;
    private int m_GroupIndex;
    public UnityEvent<int> OnSelect { get { return m_IndexChange; } }
    UnityEvent<int> m_IndexChange;
    protected override void OnAwake()
    {
        m_GroupItems = new List<UguiExtend>();
        m_IndexChange = new MyEvent<int>();

        m_GroupItemPrefab = CoreTool.Load<GameObject>("UguiPrefab/GroupItem");
        m_GroupItemRoot = GameTool.GetChild(transform, Data.GroupsRoot);
        // Any exception while wiring the four buttons is swallowed, so OnAwake still finishes; the
        // item list and the event are created above, before this point.
        try
        {
            GetChild(Data.BtnRemore).MyButton.OnClick.AddListener(ClickRemore);
            GetChild(Data.BtnRename).MyButton.OnClick.AddListener(ClickRename);
            GetChild(Data.BtnCreate).MyButton.OnClick.AddListener(ClickCreate);
            GetChild(Data.BtnClone).MyButton.OnClick.AddListener(ClickClone);
        }
        catch
        {
        }
    }
    public void OnShow()
    {
        Refresh();
    }

    /// <summary>
    /// Reuses view i if it exists, otherwise instantiates one and appends it, so i must be at most
    /// m_GroupItems.Count. Callers go in ascending order to keep this true.
    /// </summary>
    public void Refresh(int i)
    {
        var groups = Singleton<CardGroupModel>.Instance.AllGroups;

        UguiExtend item;
        if (i < m_GroupItems.Count)
        {
            item = m_GroupItems[i];
            item.gameObject.SetActive(true);
        }
        else
        {
            item = UnityEngine.Object.Instantiate(m_GroupItemPrefab, m_GroupItemRoot).AddComponent<UguiExtend>();
            m_GroupItems.Add(item);

            // The click listener is added only when a view is created, so a reused view is never
            // subscribed twice.
            item.MyButton.OnClick.AddListener(ClickItem);
        }

        if (m_GroupIndex == i)
        {
            item.GetChild(Data.Select).NormalAlpha = 1;
        }
        else
        {
            item.GetChild(Data.Select).NormalAlpha = 0;
        }

        var group = groups[i];
        item.ChangeText(Data.Name, group.name);
        item.ChangeText(Data.PoolNum, group.num.ToString());
        var icon = CoreTool.Load<Sprite>(Singleton<CharacterModel>.Instance.GetInfo(group.character).iconPath);
        item.ChangeImage(Data.Icon, icon);
    }

    public void Refresh()
    {
        var groups = Singleton<CardGroupModel>.Instance.AllGroups;
        // With 3 groups and 5 pooled views, views 0 to 2 are filled and views 3 and 4 are hidden.
        for (int i = 0; i < groups.Count; i++)
        {
            Refresh(i);
        }
        for (int i = groups.Count; i < m_GroupItems.Count; i++)
        {
            m_GroupItems[i].gameObject.SetActive(false);
        }
        // Selecting again clears the old highlight, sets the new one and fires OnSelect, even when
        // the index has not changed.
        SelectGroup(m_GroupIndex);
    }

    private void ClickItem(PointerEventData data)
    {
        // Finds the clicked view by matching its GameObject against the object that received the
        // press.
        var index = m_GroupItems.FindIndex(ex => ex.gameObject == data.pointerPress);
        SelectGroup(index);
    }

    private void SelectGroup(int index)
    {
        // The old highlight is cleared before m_GroupIndex changes, so that index must still point
        // at an existing view.
        m_GroupItems[m_GroupIndex].GetChild(Data.Select).NormalAlpha = 0;
        m_GroupIndex = index;
        m_GroupItems[m_GroupIndex].GetChild(Data.Select).NormalAlpha = 1;
        m_IndexChange.Invoke(index);
    }

    private void ClickRemore()
    {
        var groups = Singleton<CardGroupModel>.Instance.AllGroups;
        // The last remaining group cannot be removed.
        if (groups.Count <= 1)
        {
            return;
        }
        Singleton<CardGroupModel>.Instance.Remore(m_GroupIndex);
        // groups.Count is read after Remore. If the selection sat at that count, it is pulled back
        // one place, for example from 3 to 2 when three groups remain.
        if (m_GroupIndex == groups.Count)
        {
            m_GroupIndex = groups.Count - 1;
        }
        Refresh();
    }

    private void ClickRename()
    {
        Singleton<CardGroupModel>.Instance.Rename(m_GroupIndex, GetChild(Data.InputName).TmpInputField.text);
        GetChild(Data.InputName).TmpInputField.text = string.Empty;

        var ui = m_GroupItems[m_GroupIndex];
        ui.ChangeText(Data.Name, Singleton<CardGroupModel>.Instance.AllGroups[m_GroupIndex].name);
    }

    private void ClickCreate()
    {
        // The new group is created at the slot after the selected one. With group 2 selected it
        // goes to 3, and the selection then moves to 3.
        Singleton<CardGroupModel>.Instance.Create(m_GroupIndex + 1, GetChild(Data.InputName).TmpInputField.text);
        GetChild(Data.InputName).TmpInputField.text = string.Empty;

        Refresh();
        SelectGroup(m_GroupIndex + 1);
    }

    private void ClickClone()
    {
        // Clones the selected group under the typed name, then selects the slot after the source,
        // where the model is expected to place the copy.
        Singleton<CardGroupModel>.Instance.Clone(m_GroupIndex, GetChild(Data.InputName).TmpInputField.text);
        GetChild(Data.InputName).TmpInputField.text = string.Empty;

        Refresh();
        SelectGroup(m_GroupIndex + 1);
    }

    class Data
    {
        public const string GroupsRoot = "MyGroupView/Viewport/Content";
        public const string InputName = "InputName";
        public const string BtnRemore = "BtnRemore";
        public const string BtnCreate = "BtnCreate";
        public const string BtnRename = "BtnRename";
        public const string BtnClone = "BtnClone";

        public const string Select = "Select";
        public const string Name = "Name";
        public const string PoolNum = "PoolNum";
        public const string Icon = "Icon";
    }
}
