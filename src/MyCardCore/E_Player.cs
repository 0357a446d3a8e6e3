using UnityEngine;

namespace MyCardCore
{
	//玩家
	public enum E_Player
	{
		Null,//系统及其他
		My,//我
		Enemy,//敌
	}
}
