/*
 * Runs a fight in the scene by linking the card game system to on-screen Fighter objects and the
 * battle UI. Awake builds the game system and AI, the world canvas with its info, player and
 * effect components, a fighter pool and one layout per side, then subscribes to game events.
 * GameStart turns both decks into card lists, starts the game system, and pumps its messages once
 * per frame through a coroutine while m_IsPlay holds. Events that add cards to the field attach or
 * create fighters, removals send them back to the pool, and FightReset clears every non-player
 * fighter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MyCardCore;
using MyCore;

public class FightManager : UnitySingleton<FightManager>
{
    public bool m_IsPlay = false;
    GameObject m_FighterPrefab;
    ObjectPool<Fighter> m_FighterPool;
    public Dictionary<E_Player, FighterLayout> m_DicFighterLayout;
    public Dictionary<CardEntity, Fighter> m_DicFighter = new Dictionary<CardEntity, Fighter>();
    public Dictionary<E_Player, Fighter> m_DicPlayerFighter = new Dictionary<E_Player, Fighter>();
    public Dictionary<E_Player, UICardGame.InfoValue> m_DicInfoValue;
    GameSystem m_GameMode;
    GameAi m_GameAi;
    Coroutine m_MsgCoroutine;
    public MyCore.LevelData m_LevelData;
    CardGroupModel.GroupInfo m_GroupInfo;
    /// <summary>
    /// The first win on a level pays triple: the base prize is returned only when a win count entry
    /// already exists for the level id. Example: prize 50 pays 150 the first time and 50 after
    /// that.
    /// </summary>
    public int Prize
    {
        get
        {
            if (Singleton<PlayerModel>.Instance.DicWinCount.ContainsKey(m_LevelData.id))
            {
                return m_LevelData.prize;
            }
            else
            {
                return m_LevelData.prize * 3;
            }
        }
    }

    void Awake()
    {
        m_GameMode = new GameSystem();
        m_GameAi = new GameAiPro(m_GameMode);
        GameObject world = Instantiate(CoreTool.Load<GameObject>("WorldCanvas"));
        GameTool.AddComponent<WorldFighterInfo>(world.transform.Find("FighterInfo"));
        world.AddComponent<WorldPlayer>();
        world.AddComponent<WorldFightEffect>();
        // FighterInstance builds each pooled fighter from the prefab, and FighterReset reactivates
        // a fighter's GameObject.
        m_FighterPool = new ObjectPool<Fighter>(10, FighterInstance, null, null, FighterReset);
        Transform fighter = world.transform.Find("Fighter");

        // One layout object per side, placed under the world's Fighter node and set up from that
        // side's layout constants.
        m_DicFighterLayout = new Dictionary<E_Player, FighterLayout>();
        m_DicFighterLayout[E_Player.Enemy] = new GameObject { }.AddComponent<FighterLayout>();
        m_DicFighterLayout[E_Player.Enemy].transform.parent = fighter;
        m_DicFighterLayout[E_Player.Enemy].Init(GameDefine.EnemyFighterLayoutInfo);

        m_DicFighterLayout[E_Player.My] = new GameObject { }.AddComponent<FighterLayout>();
        m_DicFighterLayout[E_Player.My].transform.parent = fighter;
        m_DicFighterLayout[E_Player.My].Init(GameDefine.MyFighterLayoutInfo);

        // Both handlers receive every GameEvent, and each one filters for its own kind of field
        // change.
        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, FighterCall);
        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, FighterDie);
        EventDispatcher.AddListener(E_Message.FightReset, FightReset);
        m_FighterPrefab = CoreTool.Load<GameObject>("UguiPrefab/World/Fighter");
        // Starts listeners from a cleared fight state.
        EventDispatcher.TriggerEvent(E_Message.FightReset);
    }

    /// <summary>
    /// Stops the message pump, returns every non-player fighter to the pool and kills it, then
    /// clears the card map. Player fighters are skipped because they are the fixed objects
    /// registered by WorldPlayer.
    /// </summary>
    void FightReset()
    {
        if (m_MsgCoroutine != null)
        {
            StopCoroutine(m_MsgCoroutine);
            m_MsgCoroutine = null;
        }
        foreach (Fighter item in m_DicFighter.Values)
        {
            if (!item.IsPlayer)
            {
                m_FighterPool.Store(item);
                item.Die();
            }
        }
        m_DicFighter.Clear();
    }

    void FighterReset(Fighter fighter)
    {
        fighter.gameObject.SetActive(true);
    }

    Fighter FighterInstance()
    {
        return Instantiate(m_FighterPrefab).AddComponent<Fighter>();
    }

    /// <summary>
    /// Only events that remove cards from the field are handled. Each removed card must already
    /// have a fighter in m_DicFighter, since the indexer throws otherwise.
    /// </summary>
    void FighterDie(EventData data)
    {
        if (data.JudgeCardRemore(E_CardPos.Field))
        {
            for (int i = 0; i < data.Actor.Count; i++)
            {
                CardEntity card = data.Actor[i];
                Fighter fighter = m_DicFighter[card];
                m_FighterPool.Store(fighter);
                m_DicFighterLayout[card.m_Player].Remore(fighter);
                m_DicFighter.Remove(card);
                fighter.Die();
            }
        }
    }

    /// <summary>
    /// A player card reuses its side's fixed fighter and is announced for an info panel. Every
    /// other card takes a pooled fighter placed in its side's layout.
    /// </summary>
    void FighterCall(EventData data)
    {
        if (!data.JudgeCardAdd(E_CardPos.Field))
        {
            return;
        }
        // Only the first actor is checked, so a whole batch is treated as player or as non-player.
        if (data.Actor[0].m_IsPlayer)
        {
            CardEntity card = data.Actor[0];
            Fighter player = m_DicPlayerFighter[card.m_Player];
            player.CardEntity = card;
            m_DicFighter[card] = player;
            EventDispatcher.TriggerEvent(E_Message.FighterInfoAdd, card);
        }
        else
        {
            for (int i = 0; i < data.Actor.Count; i++)
            {
                CardEntity card = data.Actor[i];
                Fighter fighter = m_FighterPool.New();
                fighter.transform.SetParent(m_DicFighterLayout[card.m_Player].transform);
                // Scale is reset after reparenting, because SetParent keeps world scale by
                // default.
                fighter.transform.localScale = Vector3.one;
                m_DicFighterLayout[card.m_Player].Add(fighter);
                m_DicFighter[card] = fighter;
                fighter.CardEntity = card;
                fighter.Call();
                Sprite sp = CoreTool.Load<Sprite>(card.m_Data.IconPath);
                // Falls back to a generic card sprite when the icon path loads nothing.
                if (sp == null)
                {
                    sp = CoreTool.Load<Sprite>("Card/未知");
                }
                fighter.Image.sprite = sp;
            }
        }
    }

    /// <summary>
    /// Advances the game system's message queue one step per frame. It stops once End clears
    /// m_IsPlay or FightReset stops the coroutine.
    /// </summary>
    IEnumerator CardMessageCoroutine()
    {
        while (m_IsPlay)
        {
            m_GameMode.m_Messager.Next();
            yield return null;
        }
    }

    /// <summary>
    /// A player card maps to its side's fixed fighter; any other card returns null when it has no
    /// fighter.
    /// </summary>
    public Fighter GetFighter(CardEntity card)
    {
        if (card.m_IsPlayer)
        {
            return m_DicPlayerFighter[card.m_Player];
        }
        else
        {
            Fighter fighter = null;
            m_DicFighter.TryGetValue(card, out fighter);
            return fighter;
        }
    }

    /// <summary>
    /// The reset runs before m_IsPlay is set and the pump starts, so the reset cannot stop the new
    /// coroutine.
    /// </summary>
    public void GameStart(CardGroupModel.GroupInfo info, MyCore.LevelData levelData)
    {
        Dictionary<int, int> group = info.group;
        EventDispatcher.TriggerEvent(E_Message.FightReset);
        m_IsPlay = true;
        m_GameAi.m_ActMaxCount = levelData.aiMaxAct;
        m_GroupInfo = info;
        m_LevelData = levelData;
        UnitySingleton<AudioManager>.Instance.Play(E_Audio.Fight);
        UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UiFighterStatus);
        UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UICardGame);
        UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UiFighterControl);
        // Showing and then hiding leaves the target selector hidden after it has been shown once.
        UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UiSelectTarget);
        UnitySingleton<UiManager>.Instance.HideUi(E_UiId.UiSelectTarget);
        UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UIWinner);
        EventDispatcher.TriggerEvent(E_Message.LevelData, levelData);
        EventDispatcher.TriggerEvent(E_Message.PlayerData, info);

        Dictionary<E_Player, MyCardCore.PlayerInitData> initData = new Dictionary<E_Player, MyCardCore.PlayerInitData>();
        initData[E_Player.Enemy] = new MyCardCore.PlayerInitData();
        initData[E_Player.My] = new MyCardCore.PlayerInitData();
        CharacterModel.CharacterInfo character = Singleton<CharacterModel>.Instance.GetInfo(info.character);
        MyCardCore.CardData card = null;
        // The full player card is used only once the character's saved gf reaches needGf; below
        // that, the low version is used.
        if (character.save.gf >= character.needGf)
        {
            card = character.playerCard;
        }
        else
        {
            card = character.lowPlayerCard;
        }
        // Each deck becomes a flat list with one entry per copy before it is passed through
        // GameTool.RandomList.
        var myCardData = GroupConvert(group);
        var enCardData = GroupConvert(levelData.group);
        GameTool.RandomList(myCardData);
        GameTool.RandomList(enCardData);
        // Both sides get the level's loseNum.
        initData[E_Player.My].Init(card, myCardData, levelData.loseNum);
        initData[E_Player.Enemy].Init(levelData.playerCard, enCardData, levelData.loseNum);
        m_GameMode.GameStart(initData);
        m_MsgCoroutine = StartCoroutine(CardMessageCoroutine());
    }

    public void End()
    {
        m_IsPlay = false;
        EventDispatcher.TriggerEvent(E_Message.FightReset);
        UnitySingleton<MsgPopManager>.Instance.ClearMsgText();
        UnitySingleton<UiManager>.Instance.HideLayerUi(E_UiLayer.CardGame);
        UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UIMain);
    }

    /// <summary>
    /// Prize is paid before the win is recorded, so a first win still gets the triple amount. The
    /// gf gain uses gfMaxAdd + 1 because integer Random.Range excludes its upper bound. Example: 2
    /// and 4 give 2, 3 or 4.
    /// </summary>
    public void Win()
    {
        Singleton<PlayerModel>.Instance.Money += Prize;
        int addGf = Random.Range(m_LevelData.gfMinAdd, m_LevelData.gfMaxAdd + 1);
        Singleton<CharacterModel>.Instance.GfAdd(m_GroupInfo.character, addGf);
        Singleton<PlayerModel>.Instance.Win(m_LevelData.id);
    }

    /// <summary>
    /// Takes gfSub from the deck's character.
    /// </summary>
    public void Lose()
    {
        Singleton<CharacterModel>.Instance.GfAdd(m_GroupInfo.character, -m_LevelData.gfSub);
    }

    /// <summary>
    /// Quitting during a fight counts as a loss.
    /// </summary>
    void OnApplicationQuit()
    {
        if (m_IsPlay)
        {
            Lose();
        }
    }

    /// <summary>
    /// Expands id-to-count pairs into one entry per copy and skips ids unknown to CardDataModel.
    /// Example: {3:2, 9:1} with card 9 unknown gives [card 3, card 3].
    /// </summary>
    List<CardData> GroupConvert(Dictionary<int, int> group)
    {
        List<CardData> cards = new List<CardData>();
        foreach (var v in group)
        {
            CardData data = Singleton<CardDataModel>.Instance.FindCard(v.Key);
            if (data != null)
            {
                for (int i = 0; i < v.Value; i++)
                {
                    cards.Add(data);
                }
            }
        }
        return cards;
    }
}
