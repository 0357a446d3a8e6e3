using UnityEngine;

namespace MyCardCore
{
	//玩家数据
	public enum E_PlayerValue
	{
		Null,//无
		Level,//等级（0为墓地斗士数量）
		FieldLevelSum,//在场斗士级别
		DrawNum,//可摸卡次数
		LoseCount,//反死值
		Atk,//默认攻击力
		HandNum,//手牌数量
		GroupNum,//卡堆数量
		PowerCool,//能力冷却
	}
}
