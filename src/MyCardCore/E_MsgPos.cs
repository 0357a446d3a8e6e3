using UnityEngine;

namespace MyCardCore
{
	//消息位置
	public enum E_MsgPos
	{
		Null,//无
		PlayerTips,//玩家提示
		Public,//公共信息
		Actor,//行动方
		Target,//目标方
	}
}
