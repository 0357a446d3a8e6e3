using UnityEngine;

namespace MyCardCore
{
	//斗士数据
	public enum E_FighterValue
	{
		Null,//无
		Level,//级别
		Atk,//攻击力
		Life,//生命值
		Alive,//生存值
	}
}
