using UnityEngine;

namespace MyCardCore
{
	//斗士行动类型
	public enum E_FighterAct
	{
		Null,//无 虚空是状态并不是进入虚空
		GoField,//进场 下场才会进入墓地
		QuitField,//下场 
	}
}
