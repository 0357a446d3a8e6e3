using UnityEngine;

namespace MyCardCore
{
	//卡牌位置
	public enum E_CardPos
	{
		Group,//卡堆
		Hand,//手牌
		Field,//场上
		Death,//墓地
	}
}
