using UnityEngine;

namespace MyCardCore
{
	//斗士状态
	public enum E_FighterStatus
	{
		Call,//召唤，本回合阻止攻击
		CallVirtual,//虚空召唤
		Active,//可攻击
		Defender,//防御
	}
}
