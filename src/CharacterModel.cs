/*
 * Loads character definitions from a bundled resource and each character's saved affection value
 * from stored data, then links every definition to a save record, creating one from the
 * definition's default when none matches. Lookups by id scan the definition list in order. The
 * affection methods change the save records in place and write the whole save list back at once.
 * Init must run before any other member, since both lists are null until then.
 */
using System.Collections.Generic;
using MyCardCore;
using MyCore;

/// <summary>
/// 角色模型
/// </summary>
public class CharacterModel : Singleton<CharacterModel>
{
    /// <summary>
    /// Filled by Init from the bundled data; its order is the order that GetIndex reports.
    /// </summary>
    public List<CharacterInfo> m_ListCharacter;
    public List<CharacterSave> m_ListSave;

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        m_ListCharacter = CoreTool.JsonDeserializeFromResources<List<CharacterInfo>>("Data/Charater");
        if (m_ListCharacter == null)
        {
            CoreTool.LogWarning("角色数据加载失败");
            m_ListCharacter = new List<CharacterInfo>();
            // On this early return the definition list is empty and m_ListSave is left unassigned.
            return;
        }

        foreach (var item in m_ListCharacter)
        {
            // Each character gets two card holders: playerCard is built with powerRaw and
            // lowPlayerCard without it.
            item.playerCard = new CardData(-1, item.name, 0, 0, 0, item.iconPath, item.powerRaw);
            item.lowPlayerCard = new CardData(-1, item.name, 0, 0, 0, item.iconPath);
        }

        m_ListSave = CoreTool.JsonDeserialize<List<CharacterSave>>(GameDefine.Model.CharaterSave);
        if (m_ListSave == null)
        {
            CoreTool.LogWarning("角色储存数据加载失败");
            m_ListSave = new List<CharacterSave>();
        }

        // The first save whose id matches is used and any later duplicates are ignored. Save
        // records whose id matches no definition stay in the list and are saved unchanged.
        foreach (var item in m_ListCharacter)
        {
            var need = true;
            foreach (var saveItem in m_ListSave)
            {
                if (saveItem.id == item.id)
                {
                    need = false;
                    item.save = saveItem;
                    break;
                }
            }

            if (need)
            {
                // A character with no save starts at its defaultGf. The new record is appended so
                // that the next Save persists it.
                var newSave = new CharacterSave { id = item.id, gf = item.defaultGf };
                m_ListSave.Add(newSave);
                item.save = newSave;
            }
        }
    }

    /// <summary>
    /// 获取脚泥信息
    /// </summary>
    public CharacterInfo GetInfo(int id)
    {
        foreach (var item in m_ListCharacter)
        {
            if (item.id == id)
            {
                return item;
            }
        }

        // Returns null for an unknown id, which GfAdd checks before touching the save.
        CoreTool.LogWarning("GetInfo获取角色数据错误" + id);
        return null;
    }

    /// <summary>
    /// 获取脚泥索引
    /// </summary>
    public int GetIndex(int id)
    {
        // Index is the position in the definition list, e.g. ids [3, 7, 9] and GetIndex(7) gives
        // 1; an unknown id gives -1.
        var index = 0;
        foreach (var item in m_ListCharacter)
        {
            if (item.id == id)
            {
                return index;
            }

            index++;
        }

        CoreTool.LogWarning("GetIndex获取角色数据错误" + id);
        return -1;
    }

    /// <summary>
    /// 脚泥好感度增加
    /// </summary>
    public void GfAdd(int id, int addValue)
    {
        var info = GetInfo(id);
        if (info != null)
        {
            // The result is clamped at zero, e.g. gf 5 with addValue -8 gives -3, stored as 0.
            // Nothing is saved when the id is unknown.
            info.save.gf += addValue;
            if (info.save.gf < 0)
            {
                info.save.gf = 0;
            }

            Save();
        }
    }

    /// <summary>
    /// 全体脚泥好感度增加
    /// </summary>
    public void AllGfAdd(int addValue)
    {
        // Walks the save list rather than the definitions, so every record changes, including
        // those with no matching definition; unlike GfAdd, no lower bound is applied.
        foreach (var item in m_ListSave)
        {
            item.gf += addValue;
        }

        Save();
    }

    /// <summary>
    /// 存储
    /// </summary>
    public void Save()
    {
        // Writes the entire save list under one key.
        CoreTool.Save(GameDefine.Model.CharaterSave, m_ListSave);
    }

    /// <summary>
    /// 脚泥数据
    /// </summary>
    public class CharacterInfo
    {
        public int id;
        public string name;                   // 名前
        public string iconPath;               // 图标
        public string detail;                 // 简介
        public string powerRaw;
        public int defaultGf;                 // 解锁默认好感度
        public int needGf;                    // 所需好感度
        public CardData lowPlayerCard;        // 低配卡牌持有者
        public CardData playerCard;           // 卡牌持有者
        /// <summary>
        /// Set by Init to the same object held in m_ListSave, so changes made through info.save are
        /// what Save writes.
        /// </summary>
        public CharacterSave save;            // 保存信息
    }

    /// <summary>
    /// 脚泥保存数据
    /// </summary>
    public class CharacterSave
    {
        public int id;
        public int gf;                        // 解锁好感度
    }
}
