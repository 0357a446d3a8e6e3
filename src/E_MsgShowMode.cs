/*
 * Declares the message show modes; Null is the first member, so it is the default.
 */
using UnityEngine;

public enum E_MsgShowMode
{
	Null,
	Shade,
	Scale,
	RightToLeft,
}
