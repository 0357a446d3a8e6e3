/*
 * Declares the UI identifiers used to name panels; Null is the first member, so it is the default.
 */
using UnityEngine;

namespace MyCore
{
	public enum E_UiId
	{
		Null,
		UIMain,
		UIInfo,
		UIMenu,
		UICardGame,
		UIWinner,
		UiSelectTarget,
		UIShop,
		UICardGroup,
		UILevelSelect,
		UiFighterControl,
		UiFighterStatus,
		UiSupport,
		UiNoobImg,
		UiCharacter,
		UiPy,
		UiTradingCenter,
		UiDrawCard,
	}
}
