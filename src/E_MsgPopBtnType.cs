using UnityEngine;

//消息按钮类别
public enum E_MsgPopBtnType
{
	Ok,//仅确定
	Cancel,//仅取消
	Double,//确定和取消
}
