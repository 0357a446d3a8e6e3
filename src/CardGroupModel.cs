/*
 * Keeps the player's deck list, where each group stores a character id and a map from card id to
 * copy count. Init loads the saved decks, falls back to a default resource list, then refreshes
 * every deck against the current character and card holdings. Each editing method addresses a deck
 * by list index and saves the whole list right away, so the index must be valid for the current
 * list.
 */
using System.Collections.Generic;
using MyCardCore;
using UnityEngine;

public class CardGroupModel : MyCore.Singleton<CardGroupModel>
{
    List<GroupInfo> m_CardGroups;
    public List<GroupInfo> AllGroups { get { return m_CardGroups; } }
    [System.Serializable]
    public class GroupInfo
    {
        public string name;
        public int character = 1;
        public int num;//总数量
        /// <summary>
        /// Maps card id to copy count; ids absent from the map read as zero through GetCardNum.
        /// </summary>
        public Dictionary<int, int> group = new Dictionary<int, int>();
        public int GetCardNum(int id)
        {
            int num;
            group.TryGetValue(id, out num);
            return num;
        }
        /// <summary>
        /// Clamps the deck to what the player owns. A character unknown to CharacterModel is
        /// replaced by the first listed one, entries with zero requested or zero held are dropped,
        /// and each count is capped at the held count. Example: {5:3, 7:2} with one copy of card 5
        /// held and none of card 7 becomes {5:1} with num 1.
        /// </summary>
        public void Refresh()
        {
            if(MyCore.Singleton<CharacterModel>.Instance.GetIndex(character) == -1)
            {
                character = MyCore.Singleton<CharacterModel>.Instance.m_ListCharacter[0].id;
            }
            // A new dictionary is filled because the one being enumerated cannot be changed inside
            // the loop.
            Dictionary<int, int> savegroup = new Dictionary<int, int>();
            foreach (var info in group)
            {
                int holdNum = MyCore.Singleton<HoldCardModel>.Instance.GetNum(info.Key);
                if (info.Value != 0 && holdNum != 0)
                {
                    if(holdNum < info.Value)
                    {
                        savegroup[info.Key] = holdNum;
                    }
                    else
                    {
                        savegroup[info.Key] = info.Value;
                    }
                }
            }
            group = savegroup;
            num = 0;
            foreach (var v in group.Values)
            {
                num += v;
            }
        }
    }

    public void Init()
    {
        // Saved data wins; the resource deck list is only used when no save can be read.
        m_CardGroups = MyCore.CoreTool.JsonDeserialize<List<GroupInfo>>(MyCore.GameDefine.Model.CardGroup);
        if (m_CardGroups == null)
        {
            m_CardGroups = MyCore.CoreTool.JsonDeserializeFromResources<List<GroupInfo>>("Data/CardGroup");
            if (m_CardGroups == null)
            {
                MyCore.CoreTool.LogWarning("初始卡组不存在");
                m_CardGroups = new List<GroupInfo>();
            }
        }
        foreach (var group in m_CardGroups)
        {
            group.Refresh();
        }
    }
    void Save()
    {
        MyCore.CoreTool.Save(MyCore.GameDefine.Model.CardGroup, m_CardGroups);
    }
    public void Remore(int index)
    {
        m_CardGroups.RemoveAt(index);
        Save();
    }
    public void Rename(int index, string name)
    {

        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        m_CardGroups[index].name = name;
        Save();
    }
    /// <summary>
    /// An empty name becomes the base name plus index + 1, so index 0 gets suffix 1. The new group
    /// keeps character 1 and has no cards.
    /// </summary>
    public void Create(int index, string name)
    {
        GroupInfo group = new GroupInfo();
        if (string.IsNullOrEmpty(name))
        {
            group.name = "卡组" + (index + 1).ToString();
        }
        else
        {
            group.name = name;
        }
        m_CardGroups.Insert(index, group);
        Save();
    }
    /// <summary>
    /// The copy is inserted right after its source, and an empty name becomes the source name plus
    /// a suffix.
    /// </summary>
    public void Clone(int index, string name)
    {
        GroupInfo group = m_CardGroups[index];
        if (string.IsNullOrEmpty(name))
        {
            name = group.name + "-副本";
        }
        GroupInfo cloneGroup = MyCore.GameTool.Clone(group);
        cloneGroup.name = name;
        m_CardGroups.Insert(index + 1, cloneGroup);
        Save();
    }
    public void ChangeCharacter(int index, int character)
    {
        m_CardGroups[index].character = character;
        Save();
    }
    /// <summary>
    /// Refresh runs after the count is set, so asking for more copies than are held stores the held
    /// count, and 0 removes the entry.
    /// </summary>
    public void CardChange(int groupIndex, int id, int num)
    {
        m_CardGroups[groupIndex].group[id] = num;
        m_CardGroups[groupIndex].Refresh();
        Save();
    }
}
