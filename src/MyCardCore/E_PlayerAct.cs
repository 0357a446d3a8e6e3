using UnityEngine;

namespace MyCardCore
{
	//玩家行动类型
	public enum E_PlayerAct
	{
		Null,//无
		ReadyOk,//准备完成
		EndAct,//结束本次行动
		Attack,//攻击
		UsePower,//使用能力
		DrawCard,//摸卡
		Call,//召唤
		CallVirtual,//虚空召唤
		Throw,//丢弃
		GoGroup,//返回卡堆
		Defender,//切换防御
		UnDefender,//切换非防
		QuitField,//下场
		Move,//移动场上卡牌
		Unlock,//解除限制状态
	}
}
