/*
 * Loads static game data from Resources JSON and serves lookups: tag titles per fighter status,
 * power descriptions keyed by name, and card definitions keyed by id. Init must run before any
 * lookup, and GameStart calls it early in its model setup. Unknown keys give an empty string or
 * null rather than an exception.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MyCardCore;
using UnityEngine.UI;
using MyCore;

public class CardDataModel : Singleton<CardDataModel>
{
    Dictionary<int, CardData> m_dicCard = new Dictionary<int, CardData>();
    Dictionary<string, PowerData> m_DicPowerData;
    Dictionary<E_FighterStatus, string> m_TagTitel;

    public class PowerData
    {
        public string name;
        public E_Power key;
        public E_PowerTarget target;
        public string detail;
    }

    public void Init()
    {
        MyCore.CoreTool.JsonDeserializeFromResources<Dictionary<E_FighterStatus, string>>(out m_TagTitel, "Data/TagTitel");
        if(m_TagTitel == null)
        {
            MyCore.CoreTool.LogWarning("归属名称初始化失败");
        }

        List<PowerData> lsp = MyCore.CoreTool.JsonDeserializeFromResources<List<PowerData>>("Data/PowerText");
        if(lsp == null)
        {
            MyCore.CoreTool.LogWarning("能力数据初始化失败");
        }
        // ToDictionary keys each power by its name and throws if two entries share a name.
        m_DicPowerData = lsp.ToDictionary(x => x.name, x => x);

        // Every TextAsset under Data/CardData is read as a card list, reloaded through the same
        // folder path by its asset name.
        TextAsset[] All = MyCore.CoreTool.LoadAll<TextAsset>("Data/CardData/");
        foreach (var v in All)
        {
            List<CardData> lscd = MyCore.CoreTool.JsonDeserializeFromResources<List<CardData>>("Data/CardData/" + v.name);
            if (lscd == null)
            {
                MyCore.CoreTool.LogWarning("卡牌数据初始化失败");
                continue;
            }
            foreach (var cardData in lscd)
            {
                // The indexer lets a later file overwrite an earlier card with the same Id instead
                // of throwing.
                m_dicCard[cardData.Id] = cardData;
            }
        }
    }

    /// <summary>
    /// Returns null for an unknown id, because TryGetValue leaves the out value at its default.
    /// </summary>
    public CardData FindCard(int id)
    {
        CardData cardData;
        m_dicCard.TryGetValue(id, out cardData);
        return cardData;
    }
    /// <summary>
    /// Builds a new list on every access.
    /// </summary>
    public List<int> AllId { get { return m_dicCard.Keys.ToList(); } }

    /// <summary>
    /// The catch returns an empty string for a missing tag and also for a dictionary that failed to
    /// load.
    /// </summary>
    public string GetTagTitel(E_FighterStatus tag)
    {
        try
        {
            return m_TagTitel[tag];
        }
        catch
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// A missing name, or a power table that was never built, yields null through the catch.
    /// </summary>
    public PowerData GetPowerData(string name)
    {
        try
        {
            return m_DicPowerData[name];
        }
        catch
        {
            return null;
        }
    }
}
