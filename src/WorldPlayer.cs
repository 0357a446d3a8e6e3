/*
 * Drives the two player portraits on the world canvas. It adds a Fighter to the My and Enemy
 * children and registers them with FightManager as each side's fixed player fighter. LevelData
 * shows both portraits and sets the enemy image from the level icon, PlayerData sets the player
 * image from the deck's character, and FightReset hides both.
 */
using UnityEngine;
using MyCardCore;

public class WorldPlayer : MyCore.UguiExtend
{
    Fighter my;
    Fighter enemy;

    protected override void OnAwake()
    {
        MyCore.EventDispatcher.AddListener(MyCore.E_Message.FightReset, FightReset);
        MyCore.EventDispatcher.AddListener<MyCore.LevelData>(MyCore.E_Message.LevelData, UseLevelData);
        MyCore.EventDispatcher.AddListener<CardGroupModel.GroupInfo>(MyCore.E_Message.PlayerData, UsePlayerData);
        my = GetChild(Data.My).gameObject.AddComponent<Fighter>();
        enemy = GetChild(Data.Enemy).gameObject.AddComponent<Fighter>();
        // Dictionary.Add throws if a side is already registered, so this setup can run only once
        // per FightManager.
        MyCore.UnitySingleton<FightManager>.Instance.m_DicPlayerFighter.Add(E_Player.My, my);
        MyCore.UnitySingleton<FightManager>.Instance.m_DicPlayerFighter.Add(E_Player.Enemy, enemy);
    }

    void UsePlayerData(CardGroupModel.GroupInfo playerData)
    {
        // The player portrait comes from the icon path of the deck's character in CharacterModel.
        ChangeImage(Data.My, MyCore.CoreTool.Load<Sprite>(MyCore.Singleton<CharacterModel>.Instance.GetInfo(playerData.character).iconPath));
    }

    void UseLevelData(MyCore.LevelData levelData)
    {
        GetChild(Data.My).gameObject.SetActive(true);
        GetChild(Data.Enemy).gameObject.SetActive(true);
        ChangeImage(Data.Enemy, MyCore.CoreTool.Load<Sprite>(levelData.icon));
    }

    void FightReset()
    {
        GetChild(Data.My).gameObject.SetActive(false);
        GetChild(Data.Enemy).gameObject.SetActive(false);
    }

    class Data
    {
        public const string My = "My";
        public const string Enemy = "Enemy";
    }
}
