/*
 * Initializes the data models in a fixed order, then caps the frame rate at 30 and shows the main
 * UI.
 */
using UnityEngine;
using MyCore;

public class GameStart : MonoBehaviour
{
    private void Awake()
    {
        Singleton<PlayerModel>.Instance.Init();
        Singleton<CardDataModel>.Instance.Init();
        Singleton<HoldCardModel>.Instance.Init();
        Singleton<CharacterModel>.Instance.Init();
        // Runs after HoldCardModel and CharacterModel because Refresh reads both of them.
        Singleton<CardGroupModel>.Instance.Init();
        Singleton<ShopModel>.Instance.Init();
        Singleton<TestLevelModel>.Instance.Init();
    }

    private void Start()
    {
        Application.targetFrameRate = 30;
        UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UIMain);
    }
}
