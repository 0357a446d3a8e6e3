using UnityEngine;

namespace MyCore
{
	public enum E_Mixer
	{
		Music,//音乐
		Effect//音效
	}
}
