using UnityEngine;

namespace MyCardCore
{
	//游戏动画
	public enum E_GameEffect
	{
		Null,//无
		MeleeAttack,//近战攻击
	}
}
