using UnityEngine;

namespace MyCore
{
	public enum E_Message
	{
		GameEvent,//游戏事件
		GameEventProcess,//游戏进程事件
		GameEventFinish,//游戏事件结束
		PlayerEvent,//玩家事件
		FightReset,//战斗重置
		ClickFighter,
		LongDownFighter,
		ExitFighter,
		EnterFighter,
		UpFighter,
		EnableHaveControl,//启用卡牌控制
		FighterPosChange,//卡牌生成或位置改变
		SelectTarget,
		CloseSelectTarget,
		CloseFighterControll,//关闭卡牌控件
		ClickAttack,
		FighterInfoAdd,
		FighterInfoRemore,
		GameMessagePause,
		GameMessageNext,
		SetMyMsg,//设置本人提示
		SetPublicMsg,//设置公共提示
		LevelData,//战斗等级数据
		PlayerData,//玩家数据
		SelectCardGroup,//选择卡组
	}
}
