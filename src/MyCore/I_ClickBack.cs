/*
 * Interface whose implementers provide a single parameterless ClickBack callback.
 */
using UnityEngine;

namespace MyCore
{
	//点击事件
	public interface I_ClickBack
	{
		void ClickBack();
	}
}
