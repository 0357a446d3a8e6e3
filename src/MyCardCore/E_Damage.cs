using UnityEngine;

namespace MyCardCore
{
	//伤害类型
	public enum E_Damage
	{
		Null,//无
		Atk,//常规攻击
		BackAtk,//反击，攻击结算进入反击
		Extra,//额外伤害，非攻击结算过程触发的伤害可用此伤害
	}
}
