/*
 * Support screen with one QR image that starts on the red sprite and is swapped by three buttons
 * among three sprites loaded on awake; another button copies the fixed RedNum text to the
 * clipboard, one opens UiPy, and back returns to UIMain.
 */
using MyCore;
using UnityEngine;
using UnityEngine.UI;

public class UiSupport : UiBase,I_ClickBack
{
	private class Data
	{
		public const string BtnBack = "BtnBack";
		public const string ImgQR = "ImgQR";
		public const string BtnZFB = "BtnZFB";
		public const string BtnWX = "BtnWX";
		public const string BtnCopy = "BtnCopy";
		public const string BtnRedCode = "BtnRedCode";
		public const string BtnPy = "BtnPy";


		public const string RedNum = "123456789";
	}

	Sprite m_Zfb;
	Sprite m_Wx;
	Sprite m_Red;

	protected override void OnAwake()
	{
		base.OnAwake();

		// Sprites are loaded once here and reused on every button click instead of being loaded
		// per click.
		m_Zfb = CoreTool.Load<Sprite>("Other/zfb");
		m_Wx = CoreTool.Load<Sprite>("Other/wx");
		m_Red = CoreTool.Load<Sprite>("Other/red");
		ChangeImage(Data.ImgQR, m_Red);
		GetChild(Data.BtnBack).MyButton.OnClick.AddListener(ClickBack);
		GetChild(Data.BtnZFB).MyButton.OnClick.AddListener(() => ChangeImage(Data.ImgQR, m_Zfb));
		GetChild(Data.BtnWX).MyButton.OnClick.AddListener(() => ChangeImage(Data.ImgQR, m_Wx));
		GetChild(Data.BtnRedCode).MyButton.OnClick.AddListener(() => ChangeImage(Data.ImgQR, m_Red));
		GetChild(Data.BtnCopy).MyButton.OnClick.AddListener(()
			=> GameTool.CopyToClipboard(Data.RedNum));
		GetChild(Data.BtnPy).MyButton.OnClick.AddListener(() => UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UiPy));
	}

	public void ClickBack()
	{
		UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UIMain);
	}


}
