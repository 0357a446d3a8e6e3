/*
 * Loads the card shop's price list from a bundled resource into an id-to-price map and keeps the
 * ids in listed order for display. If loading fails, both stay null.
 */
using System.Collections.Generic;
using System.Linq;
using MyCore;

/// <summary>
/// 商店模型
/// </summary>
public class ShopModel : Singleton<ShopModel>
{
    private Dictionary<int, ItemData> m_ShopData;
    public List<int> m_ListId;

    public int GetMoney(int id)
    {
        m_ShopData.TryGetValue(id, out var data);
        if (data != null)
        {
            return data.money;
        }

        // An unknown id gets the highest possible price instead of an error.
        return int.MaxValue;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        var data = CoreTool.JsonDeserializeFromResources<List<ItemData>>("Data/CardShop");
        if (data == null)
        {
            CoreTool.LogWarning("商店信息不存在");
            return;
        }

        // ToDictionary throws if the data lists the same id twice.
        m_ShopData = data.ToDictionary(j => j.id, j => j);
        m_ListId = new List<int>(data.Select(j => j.id));
    }

    /// <summary>
    /// 商店物品数据
    /// </summary>
    private class ItemData
    {
        public int id;        // 卡片id
        public int money;     // 阿根廷比索
    }
}
