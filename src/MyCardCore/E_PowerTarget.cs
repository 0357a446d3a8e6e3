using UnityEngine;

namespace MyCardCore
{
	public enum E_PowerTarget
	{
		Null,//无
		None,//零个
		My,//己方
		MyFighter,//己方斗士
		MyExceptActor,//排除行动方的己方
		MyFighterExceptActor,//排除行动方的己方斗士
		Enemy,//敌方
		EnemyFighter,//敌方斗士
		Player,//玩家
		Fighter,//斗士
		AllExceptActor,//全体除行动方
		All,//全体
	}
}
