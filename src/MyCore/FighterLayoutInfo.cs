/*
 * Plain value struct that groups the layout vectors and spacing floats used to place fighters.
 */
using UnityEngine;
namespace MyCore
{
	public struct FighterLayoutInfo
	{
		public Vector3 centrePos;
		public Vector3 scale;
		public Vector3 infoOffset;
		public Vector3 infoScale;
		public float fighterSpace;
		public float tagHeight;
	}
}
