/*
 * Loads test-level definitions from a bundled resource. For each one it precomputes the group
 * total and a player card built from its name, icon and powerRaw. All exposes that same list,
 * which is null if loading failed.
 */
using System.Collections.Generic;
using System.Linq;
using MyCardCore;
using MyCore;

/// <summary>
/// 测试关卡模型
/// </summary>
public class TestLevelModel : Singleton<TestLevelModel>
{
    private List<LevelData> m_LevelDatas;

    public List<LevelData> All => m_LevelDatas;

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        m_LevelDatas = CoreTool.JsonDeserializeFromResources<List<LevelData>>("Data/TestLevel");
        if (m_LevelDatas == null)
        {
            CoreTool.LogWarning("测试关卡初始化失败");
            return;
        }

        foreach (var item in m_LevelDatas)
        {
            // groupSum adds up the group's values, e.g. values 2 and 3 give 5.
            item.groupSum = item.group.Sum(x => x.Value);
            item.playerCard = new CardData(-1, item.name, 0, 0, 0, item.icon, item.powerRaw);
        }
    }
}
