using UnityEngine;

namespace MyCore
{
	public enum E_UiLayer
	{
		Lowest,//最末
		Main,//主场景
		CardGame,//卡牌游戏
		MsgPopText,//消息弹出
		Menu,//菜单
		Highest//最高层
	}
}
