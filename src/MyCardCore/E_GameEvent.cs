using UnityEngine;

namespace MyCardCore
{
	//游戏事件
	public enum E_GameEvent
	{
		Null,//无
		Ready,//准备
		ReadyOk,//准备完成
		ActAgain,//玩家再行动
		ActEnd,//玩家行动结束
		WillChangePos,//将改变位置
		CardPosChange,//卡牌位置改变
		TagAdd,//添加状态
		TagRemore,//解除状态
		FighterMove,//斗士移动
		JudgeDeath,//判定死亡
		HideFighter,//隐藏斗士
		FullWin,//完美胜利
		OverLose,//反杀失败
		DeathLose,//永久死亡/强制结束为死亡最多的一方
		PowerTrigger,//通知能力触发
	}
}
