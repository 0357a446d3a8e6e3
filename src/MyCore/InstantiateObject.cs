using UnityEngine;
namespace MyCore
{
	//物体实例化
	public delegate T InstantiateObject<T>();
}
