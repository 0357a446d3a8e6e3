/*
 * Result overlay for a fight: it stays hidden on show and appears only when a GameEvent message
 * reports a win or loss while FightManager is playing. It picks the result text and outcome, stops
 * play, tells FightManager the outcome, shows the matching image and sound, and on a win counts
 * the prize up on screen; the back button ends the fight.
 */
using MyCardCore;
using MyCore;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIWinner : UiBase
{
	private class Data
	{
		
		public const string WinImg = "Win";
		public const string LoseImg = "Lose";
		public const string Info = "Info";
		public const string BtnBack = "BtnBack";
		public const string MoneyValue = "MoneyValue";
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		EventDispatcher.AddListener<EventData>(E_Message.GameEvent, ExecuteLoser);
		GetChild(Data.BtnBack).MyButton.OnClick.AddListener(()=>
		{
			UnitySingleton<FightManager>.Instance.End();
		});

		// The back button fades its alpha from 0 to 1 and loops back and forth without end.
		GetChild(Data.BtnBack).SetDoAlpha(0,1);
		GetChild(Data.BtnBack).TweenerAlpha.SetLoops(-1, DG.Tweening.LoopType.Yoyo);

		UIGaussianBlurLayer.Add(RawImage);
	}

	protected override void OnShow()
	{
		base.OnShow();
		GetChild(Data.WinImg).SetActive(false);
		GetChild(Data.LoseImg).SetActive(false);
		SetActive(false);
	}

	void ExecuteLoser(EventData data)
	{
		// Clearing m_IsPlay below makes only the first result event of a fight show the overlay.
		if(!UnitySingleton<FightManager>.Instance.m_IsPlay)
		{
			return;
		}
		string info;
		bool win;
		switch(data.m_GameEvent)
		{
			case E_GameEvent.FullWin:
				info = data.m_Player == E_Player.My ? "君临天下" : "大势已去";
				win = data.m_Player == E_Player.My ? true : false;
				break;
			case E_GameEvent.DeathLose:
				info = data.m_Player == E_Player.My ? "死而后已" : "克敌制胜";
				win = data.m_Player == E_Player.Enemy ? true : false;
				break;
			case E_GameEvent.OverLose:
				info = data.m_Player == E_Player.My ? "天下大乱" : "乱世英雄";
				win = data.m_Player == E_Player.Enemy ? true : false;
				break;
			default:
				return;
		}
		UnitySingleton<FightManager>.Instance.m_IsPlay = false;
		UIGaussianBlurLayer.Refresh();
		SetActive(true);
		if(win)
		{
			RawImage.color = new Color(0.7f, 0.7f, 0.7f, 0.8f);
			StartCoroutine(ShowMoney(UnitySingleton<FightManager>.Instance.Prize));
			UnitySingleton<FightManager>.Instance.Win();
			GetChild(Data.WinImg).SetActive(true);
			GetChild(Data.WinImg).ChangeText(Data.Info,info);
			UnitySingleton<AudioManager>.Instance.Play(E_Audio.Win);
		}
		else
		{
			UnitySingleton<FightManager>.Instance.Lose();
			RawImage.color = new Color(1f, 0.6f, 0.6f, 0.8f);
			GetChild(Data.LoseImg).SetActive(true);
			GetChild(Data.LoseImg).ChangeText(Data.Info, info);
			UnitySingleton<AudioManager>.Instance.Play(E_Audio.Lose);

		}
	}

	private IEnumerator ShowMoney(int value)
	{
		int now = 0;
		// Adds value / 60 per frame, at least 1: a prize of 1000 steps by 16 and clamps to 1000 on
		// frame 63; a prize of 0 leaves the text at 0.
		int speed = value / 60;
		if(speed < 1)
		{
			speed = 1;
		}
		ChangeText(Data.MoneyValue, "0");
		while(now < value)
		{
			yield return null;
			now += speed;
			if(now > value)
			{
				now = value;
			}
			ChangeText(Data.MoneyValue, now.ToString());
		}
	}



}
