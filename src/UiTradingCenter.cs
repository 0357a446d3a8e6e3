/*
 * Trading hub linking to the shop and Py screens plus a daily reward. The reward button shows a
 * cancellable pop-up and starts GameTool.GetTime, which shares m_NetMsg with this screen; OnUpdata
 * polls that object each frame and either grants the reward for the fetched date or reports the
 * error text.
 */
using MyCore;
using System.Collections;
using System;
using UnityEngine;

public class UiTradingCenter : UiBase,I_ClickBack
{
	class Data
	{
		public const string BtnBack = "BtnBack";
		public const string BtnAsia = "BtnAsia";
		public const string BtnEurope = "BtnEurope";
		public const string BtnPy = "BtnPy";
		public const string BtnDayAward = "BtnDayAward";
	}

	/// <summary>
	/// Filled by the GetTime coroutine, read and reset in OnUpdata; a default date and null text
	/// mean nothing new has arrived.
	/// </summary>
	private GameTool.NetMsg m_NetMsg = new GameTool.NetMsg();
	private MsgPopFixedWidth m_MsgPop;
	private int[] m_ArrDayAward = new int[] { 66, 68, 77, 78, 86, 88, 98, 99, 138, 188, 233, 288, 388 };


	protected override void OnAwake()
	{
		base.OnAwake();

		GetChild(Data.BtnBack).MyButton.OnClick.AddListener(ClickBack);
		GetChild(Data.BtnAsia).MyButton.OnClick.AddListener(ShowUi(E_UiId.UIShop));
		GetChild(Data.BtnEurope).MyButton.OnClick.AddListener(ClickEurope);
		GetChild(Data.BtnPy).MyButton.OnClick.AddListener(ShowUi(E_UiId.UiPy));
		GetChild(Data.BtnDayAward).MyButton.OnClick.AddListener(DayAward);
	}

	private void ClickEurope()
	{
		MsgPopFixedWidth.Set(E_MsgPopBtnType.Ok, "施工中");
	}

	IEnumerable ShowUi(E_UiId id)
	{
		UnitySingleton<UiManager>.Instance.ShowUi(id);
		yield break;
	}

	public void ClickBack()
	{
		UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UIMain);
	}

	protected override void OnShow()
	{
		base.OnShow();
		UnitySingleton<AudioManager>.Instance.Play(E_Audio.Shop);
	}

	protected override void OnUpdata()
	{
		if(m_NetMsg.date != default)
		{
			GetAward(m_NetMsg.date.ToString("yy-MM-dd"));
			// Reset so the award is handled once per fetched date.
			m_NetMsg.date = default;
		}
		if(m_NetMsg.text != null)
		{
			MsgPopNetError("网络连接超时。\n"+ m_NetMsg.text);
			m_NetMsg.text = null;
		}
	}

	private void DayAward()
	{
		m_MsgPop = MsgPopFixedWidth.Set(E_MsgPopBtnType.Cancel, "联网获取时间中。。。");
		var coroutine = StartCoroutine(GameTool.GetTime(m_NetMsg));
		// Closing the pop-up, by Cancel or by GetAward and MsgPopNetError, stops the time request
		// and drops the reference.
		m_MsgPop.m_CloseAniAct += () =>
		{
			StopCoroutine(coroutine);
			m_MsgPop = null;
		};
	}

	private void MsgPopNetError(string s)
	{
		if(m_MsgPop != null)
		{
			m_MsgPop.Close();
		}
		MsgPopFixedWidth.Set(E_MsgPopBtnType.Ok, s);
	}

	private void GetAward(string date)
	{
		if(m_MsgPop != null)
		{
			m_MsgPop.Close();
		}
		string s = null;
		string lastDay = Singleton<PlayerModel>.Instance.LastDayAward;
		// The reward is granted once per yy-MM-dd day string stored in LastDayAward.
		if(string.IsNullOrEmpty(lastDay) || lastDay != date)
		{
			// Out of 10000 draws, 0 to 45 (0.46%) give 6666, 46 to 415 (3.7%) give 777, and the
			// other 9584 pick one of the 13 array values at random.
			int rand = UnityEngine.Random.Range(0, 10000);
			int reward = 0;
			if(rand < 46)
			{
				s = "不可思议！\n{0}获得每日福利\n“终极大奖”\n{1}个球球币\n希望你永远快乐";
				reward = 6666;
			}
			else if (rand < 46 + 370)
			{
				s = "恭喜你{0}获得每日福利“大奖”{1}个球球币";
				reward = 777;
			}
			else
			{
				s = "{0}获得每日福利随机{1}个球球币";
				reward = m_ArrDayAward[UnityEngine.Random.Range(0, m_ArrDayAward.Length)];

			}
			s = string.Format(s, date, reward);
			Singleton<PlayerModel>.Instance.Money += reward;
			Singleton<PlayerModel>.Instance.LastDayAward = date;
		}
		else
		{
			s = "每日只能领取一次，请明天再来。";
		}
		MsgPopFixedWidth.Set(E_MsgPopBtnType.Ok, s);
	}
}
