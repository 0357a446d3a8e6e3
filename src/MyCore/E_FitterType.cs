/*
 * Declares fitter types; Null is the first member, so it is the default.
 */
using UnityEngine;

namespace MyCore
{
	public enum E_FitterType
	{
		Null,
		Width,
		Height,
		Full,
	}
}
