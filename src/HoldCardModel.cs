/*
 * Keeps how many copies of each card id the player holds. It loads saved counts first, then falls
 * back to a bundled starting set, then to an empty map. Set and Add both persist immediately and
 * remove any entry whose count is not positive, so an absent id reads as zero through GetNum.
 */
using System.Collections.Generic;
using MyCore;

/// <summary>
/// 玩家持有卡牌模型
/// </summary>
public class HoldCardModel : Singleton<HoldCardModel>
{
    private Dictionary<int, int> m_DicCardNum;

    /// <summary>
    /// 初始化 
    /// </summary>
    public void Init()
    {
        m_DicCardNum = CoreTool.JsonDeserialize<Dictionary<int, int>>(GameDefine.Model.HoldCard);
        if (m_DicCardNum == null)
        {
            m_DicCardNum = CoreTool.JsonDeserializeFromResources<Dictionary<int, int>>("Data/HoldCard");
            if (m_DicCardNum == null)
            {
                CoreTool.LogWarning("初始持有卡牌不存在");
                m_DicCardNum = new Dictionary<int, int>();
            }
        }
    }

    /// <summary>
    /// 设置持有数量
    /// </summary>
    public void Set(int id, int num)
    {
        if (num > 0)
        {
            m_DicCardNum[id] = num;
        }
        else
        {
            // A zero or negative count removes the entry rather than storing it.
            m_DicCardNum.Remove(id);
        }

        Save();
    }

    /// <summary>
    /// 添加持有数量
    /// </summary>
    public void Add(int id, int num)
    {
        m_DicCardNum.TryGetValue(id, out var oldNum);
        // A missing id starts from 0, e.g. holding 2 and calling Add(id, -3) gives -1, so the
        // entry is removed.
        m_DicCardNum[id] = oldNum + num;
        if (m_DicCardNum[id] <= 0)
        {
            m_DicCardNum.Remove(id);
        }

        Save();
    }

    /// <summary>
    /// 获取持有数量
    /// </summary>
    public int GetNum(int id)
    {
        // TryGetValue leaves num at 0 for an id that is not held.
        m_DicCardNum.TryGetValue(id, out var num);
        return num;
    }

    private void Save()
    {
        CoreTool.Save(GameDefine.Model.HoldCard, m_DicCardNum);
    }
}
