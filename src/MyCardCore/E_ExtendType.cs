using UnityEngine;

namespace MyCardCore
{
	//卡牌扩展类型
	public enum E_ExtendType
	{
		GetDamage,//受击时计算
		CopyDamageBackAtk,//复制伤害到反击
		SubAllTypeDamage,//减免任意类型伤害
	}
}
