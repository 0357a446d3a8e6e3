using UnityEngine;

namespace MyCardCore
{
	//所有能力
	public enum E_Power
	{
		Null,//无
		SystemBase,//系统基础能力
		PlayerBase,//玩家基础能力
		FighterBase,//斗士基础能力

		FieldToGroup,//将对方场地洗入卡堆
		EnemyFieldToHand,//对方场地送入手牌
		EnemyFieldToDeath,//对方场地送入墓地
		EnemyHandToField,//对方手牌送入场地
		MyDeathToField,//己方墓地送入场地
		MyHandToField,//己方手牌送入场地
		RandomPos,//随机位置交换
		GetEnemyHand,//获取对方手牌
		MyDeathToEnemyGroup,//己方墓地送入对方卡堆
		RemoreEnemyActive,//解除对方可攻击状态
		RemoreEnemyStatus,//解除对方出场状态

		AddMyActive, // 为一个卡牌添加在场攻击状态
		SubEnemyAlive,//指定目标回合内减少生存
		AddMyAlive,//指定目标回合内增加生存
		AddAllAlive,//全回合增加生存

		CopyDamage,//复制伤害

		ProbabilityControl,//概率性事件
		RandomEvent,//随机事件
		GetDraw,//获得摸卡次数
		GetDamage,//减免克制伤
		SubDamage,//减免所有伤害
	}
}
