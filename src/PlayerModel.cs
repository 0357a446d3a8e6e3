/*
 * Holds the player's persisted profile (money, py count, settings, win records, redeemed codes and
 * current scene). On Init it applies parts of that profile to the engine: the quality level, the
 * audio volume and which child of the scene parent object is active. Every property setter updates
 * the profile and saves it immediately. Init needs an object named Data.SceneParent in the loaded
 * scene and collects its children's names into m_ListScene.
 */
using System.Collections.Generic;
using MyCore;
using UnityEngine;

/// <summary>
/// 玩家数据模型
/// </summary>
public class PlayerModel : Singleton<PlayerModel>
{
    private PlayerData m_Playerdata;

    public List<string> m_ListScene = new List<string>();   // 全部场景
    private GameObject m_SceneParent;                       // 场景父节点

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        m_Playerdata = CoreTool.JsonDeserialize<PlayerData>(GameDefine.Model.PlayerData);
        if (m_Playerdata == null)
        {
            m_Playerdata = CoreTool.JsonDeserializeFromResources<PlayerData>("Data/PlayerData");
            if (m_Playerdata == null)
            {
                CoreTool.LogWarning("玩家数据初始化失败");
                m_Playerdata = new PlayerData();
            }
        }

        // A quality of -1 means none was chosen yet, and an index past the configured quality
        // names is treated the same way. In both cases the engine's current level is adopted, e.g.
        // with 3 levels a stored 5 is replaced.
        if (m_Playerdata.quality == -1 || m_Playerdata.quality >= QualitySettings.names.Length)
        {
            m_Playerdata.quality = QualitySettings.GetQualityLevel();
        }
        else
        {
            QualitySettings.SetQualityLevel(m_Playerdata.quality);
        }

        // Applies the stored volume; a new profile defaults to 1.
        UnitySingleton<AudioManager>.Instance.Volume = m_Playerdata.volume;

        m_SceneParent = GameObject.Find(Data.SceneParent);
        // Scene names are appended in the parent's child order.
        foreach (Transform item in m_SceneParent.transform)
        {
            m_ListScene.Add(item.name);
        }

        // Init applies the stored scene but does not save.
        ChangeScene(m_Playerdata.scene);
    }

    /// <summary>
    /// Scans the parent's children, taking the last active one as current and the one whose name
    /// matches as target. If no child matches, the stored scene reverts to the current child's
    /// name, so an empty or unknown saved scene becomes whatever is already active.
    /// </summary>
    private void ChangeScene(string str)
    {
        m_Playerdata.scene = str;
        Transform nowScene = null;
        Transform newScene = null;

        foreach (Transform item in m_SceneParent.transform)
        {
            if (item.gameObject.activeSelf)
            {
                nowScene = item;
            }

            if (item.name == m_Playerdata.scene)
            {
                newScene = item;
            }
        }

        if (newScene == null)
        {
            m_Playerdata.scene = nowScene.name;
            return;
        }

        // When the target is already active, it is deactivated and then reactivated, so it ends
        // active.
        nowScene.gameObject.SetActive(false);
        newScene.gameObject.SetActive(true);
    }

    /// <summary>
    /// 场景
    /// </summary>
    public string Scene
    {
        get => m_Playerdata.scene;
        set
        {
            ChangeScene(value);
            // Saves even when the name was unknown, which stores the reverted name.
            Save();
        }
    }

    /// <summary>
    /// 画质
    /// </summary>
    public int Quality
    {
        get => m_Playerdata.quality;
        set
        {
            // No range check here; Init replaces an out-of-range stored value on the next launch.
            QualitySettings.SetQualityLevel(value);
            m_Playerdata.quality = value;
            Save();
        }
    }

    /// <summary>
    /// 音量
    /// </summary>
    public float Volume
    {
        get => m_Playerdata.volume;
        set
        {
            UnitySingleton<AudioManager>.Instance.Volume = value;
            m_Playerdata.volume = value;
            Save();
        }
    }

    /// <summary>
    /// 阿根廷比索
    /// </summary>
    public int Money
    {
        get => m_Playerdata.money;
        set
        {
            m_Playerdata.money = value;
            Save();
        }
    }

    /// <summary>
    /// 埋単条
    /// </summary>
    public int Py
    {
        get => m_Playerdata.py;
        set
        {
            m_Playerdata.py = value;
            Save();
        }
    }

    /// <summary>
    /// 上次签到时间
    /// </summary>
    public string LastDayAward
    {
        get => m_Playerdata.lastDayAwark;
        set
        {
            m_Playerdata.lastDayAwark = value;
            Save();
        }
    }

    /// <summary>
    /// 上次启动版本
    /// </summary>
    public string LastVersion
    {
        get => m_Playerdata.lastVersion;
        set
        {
            m_Playerdata.lastVersion = value;
            Save();
        }
    }

    /// <summary>
    /// 胜利
    /// </summary>
    public void Win(string key)
    {
        // This raw counter is separate from the WinCount property, which is summed from dicWin
        // instead.
        m_Playerdata.winCount++;

        // A key's first win creates it at 0 and then increments it, so it records 1.
        if (!m_Playerdata.dicWin.ContainsKey(key))
        {
            m_Playerdata.dicWin[key] = 0;
        }

        m_Playerdata.dicWin[key]++;
        Save();
    }

    /// <summary>
    /// 字典
    /// </summary>
    public Dictionary<string, int> DicWinCount => m_Playerdata.dicWin;

    /// <summary>
    /// 胜场数
    /// </summary>
    public int WinCount
    {
        get
        {
            // Sums the per-key wins, e.g. {a: 2, b: 3} gives 5.
            var num = 0;
            foreach (var item in m_Playerdata.dicWin.Values)
            {
                num += item;
            }

            return num;
        }
    }

    /// <summary>
    /// 增加埋单条
    /// </summary>
    public string PyAdd(long date, int num)
    {
        // The redeemed-code record is keyed by date only, so a second code with the same date is
        // refused even if its amount differs.
        if (m_Playerdata.dicPy.ContainsKey(date))
        {
            return "你已使用此暗号\n请勿重复尝试";
        }

        m_Playerdata.py += num;
        // Records the amount granted under the date, and the record is saved with the profile.
        m_Playerdata.dicPy[date] = num;
        Save();

        return string.Format("暗号正确。\n恭喜你获得 {0} 张埋单条\n感谢你的支持，牛扒真香", num);
    }

    /// <summary>
    /// 存储
    /// </summary>
    public void Save()
    {
        CoreTool.Save(GameDefine.Model.PlayerData, m_Playerdata);
    }

    /// <summary>
    /// 数据
    /// </summary>
    private class Data
    {
        // 场景父物体名
        public const string SceneParent = "风景";
    }

    /// <summary>
    /// 玩家数据
    /// </summary>
    private class PlayerData
    {
        public string name;                                                 // 名字
        public int money;                                                   // 阿根廷比索
        public string lastDayAwark;                                         // 每日奖励领取时间
        public string lastVersion;                                          // 上次游玩版本
        public int winCount;                                                // 胜场数
        public string scene;                                                // 场景
        /// <summary>
        /// The quality default of -1 is the "not chosen" marker that Init replaces.
        /// </summary>
        public float volume = 1;                                            // 音量
        public int quality = -1;                                            // 质量
        public int py;                                                      // 埋单条
        public Dictionary<string, int> dicWin = new Dictionary<string, int>();          // 胜利数据
        /// <summary>
        /// Persisted with the profile so redeemed codes stay refused across sessions.
        /// </summary>
        public Dictionary<long, int> dicPy = new Dictionary<long, int>();               // 暗号使用记录
    }
}
