/*
 * Screen for the Py balance: it wires buttons for pasting and redeeming a code through
 * CipherModel, copying the device identifier, showing the agreement text and spending Py on two
 * fixed rewards, plus a toggle that swaps between the Py and NotPy panels. Every update writes the
 * current Py count into the Money label.
 */
using DG.Tweening;
using MyCore;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UiPy : UiBase,I_ClickBack
{
	private class Data
	{
		public const string Py = "Py";
		public const string NotPy = "NotPy";
		public const string PyToggle = "PyToggle";
		public const string BtnPyRule = "BtnPyRule";
		public const string BtnBack = "BtnBack";
		public const string Money = "Money";
		public const string PyInputField = "PyInputField";
		public const string BtnPy = "BtnPy";
		public const string BtnPaste = "BtnPaste";
		public const string BtnCopyId = "BtnCopyId";
		public const string BtnQQBAdd = "BtnQQBAdd";
		public const string BtnAllGfAdd = "BtnAllGfAdd";
	}
	protected override void OnAwake()
	{
		base.OnAwake();

		GetChild(Data.BtnBack).MyButton.OnClick.AddListener(ClickBack);
		GetChild(Data.BtnPy).MyButton.OnClick.AddListener(UseCipher);
		GetChild(Data.BtnPaste).MyButton.OnClick.AddListener(ClickPaste);
		GetChild(Data.BtnCopyId).MyButton.OnClick.AddListener(() => GameTool.CopyToClipboard(SystemInfo.deviceUniqueIdentifier));
		GetChild(Data.PyToggle).Toggle.onValueChanged.AddListener(PyChange);
		GetChild(Data.BtnPyRule).MyButton.OnClick.AddListener(() => MsgPopFullWidth.Set(E_MsgPopBtnType.Ok, "牌友协议", CoreTool.Load<TextAsset>("Txt/牌友协议").text, null, null));
		GetChild(Data.BtnQQBAdd).MyButton.OnClick.AddListener(QQBAdd);
		GetChild(Data.BtnAllGfAdd).MyButton.OnClick.AddListener(AllGfAdd);

		// Shows the NotPy panel and hides Py until the toggle reports a change.
		PyChange(false);
	}

	private void AllGfAdd()
	{
		// Costs 1 Py; with a balance below that only the shortage pop-up appears and nothing is
		// deducted. Otherwise every character gains 100 through CharacterModel.
		int SpCost = 1;
		if(Singleton<PlayerModel>.Instance.Py < SpCost)
		{
			MsgPopFixedWidth.Set(E_MsgPopBtnType.Ok, "埋单条不足");
			return;
		}

		Singleton<PlayerModel>.Instance.Py -= SpCost;
		Singleton<CharacterModel>.Instance.AllGfAdd(100);
		string info = "恭喜你全部角色增加 100 好感";
		MsgPopFixedWidth.Set(E_MsgPopBtnType.Ok, info);
	}

	private void QQBAdd()
	{
		// Same check as AllGfAdd: 1 Py is spent for 10000 Money.
		int SpCost = 1;
		if(Singleton<PlayerModel>.Instance.Py < SpCost)
		{
			MsgPopFixedWidth.Set(E_MsgPopBtnType.Ok, "埋单条不足");
			return;
		}

		Singleton<PlayerModel>.Instance.Py -= SpCost;
		Singleton<PlayerModel>.Instance.Money += 10000;
		string info = "恭喜你获得 10000 个球球币";
		MsgPopFixedWidth.Set(E_MsgPopBtnType.Ok, info);
	}

	private void PyChange(bool arg0)
	{
		GetChild(Data.Py).SetActive(arg0);
		GetChild(Data.NotPy).SetActive(!arg0);
	}

	private void ClickPaste()
	{
		GetChild(Data.PyInputField).TmpInputField.text = GUIUtility.systemCopyBuffer;
	}

	public void UseCipher()
	{
		// CipherModel receives the raw field text and returns the message to show; the field is
		// cleared afterwards in every case.
		var info = Singleton<CipherModel>.Instance.UseCipher(GetChild(Data.PyInputField).TmpInputField.text);
		MsgPopFixedWidth.Set(E_MsgPopBtnType.Ok, info);

		GetChild(Data.PyInputField).TmpInputField.text = string.Empty;
	}

	public void ClickBack()
	{
		UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UiTradingCenter);
	}


	protected override void OnUpdata()
	{
		base.OnUpdata();

		// Written every frame, not only on change, and shows the Py count rather than Money.
		GetChild(Data.Money).TextMPU.text = Singleton<PlayerModel>.Instance.Py.ToString(); 
	}
}
