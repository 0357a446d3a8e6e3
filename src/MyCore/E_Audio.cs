/*
 * Declares audio identifiers; Null is the first member, so it is the default.
 */
using UnityEngine;

namespace MyCore
{
	public enum E_Audio
	{
		Null,
		Main,
		Fight,
		Win,
		Lose,
		LevelSelect,
		Shop,
		CardGroup,
		End,
	}
}
