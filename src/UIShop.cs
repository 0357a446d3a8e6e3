/*
 * Shop screen that shows ShopModel's item ids four per page in a fixed set of UguiGoodsItem slots
 * built once on awake. The left and right buttons move the page index, and PageChange refills the
 * slots and the page label; the money label follows PlayerModel.
 */
using MyCore;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIShop : UiBase,I_ClickBack
{
	private class Data
	{
		public const string BtnBack = "BtnBack";
		public const string Content = "Content";
		public const string BtnLeft = "BtnLeft";
		public const string BtnRight = "BtnRight";
		public const string PageNum = "PageNum";
		public const string Money = "Money";
	}

	/// <summary>
	/// 1-based; the first slot of a page reads list index (m_pageIndex - 1) * m_aPageNum.
	/// </summary>
	private int m_pageIndex = 1;
	private int m_aPageNum = 4;
	private List<UguiGoodsItem> m_GoodsItems;

	protected override void OnShow()
	{
		base.OnShow();
		UnitySingleton<AudioManager>.Instance.Play(E_Audio.Shop);
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		LayerHideOnShow.Add(Layer);
		m_GoodsItems = new List<UguiGoodsItem>();
		GameObject go = CoreTool.Load<GameObject>("UguiPrefab/GoodsItem");
		Transform content = GameTool.GetChild(transform, Data.Content);
		for(int i = 0; i < m_aPageNum; i++)
		{
			UguiGoodsItem script = GameObject.Instantiate(go, content).AddComponent<UguiGoodsItem>();
			m_GoodsItems.Add(script);
		}
		PageChange();
		GameTool.AddComponent<UguiExtend>(transform, Data.BtnLeft).MyButton.OnClick.AddListener(PageUP);
		GameTool.AddComponent<UguiExtend>(transform, Data.BtnRight).MyButton.OnClick.AddListener(PageDown);
		GetChild(Data.BtnBack).MyButton.OnClick.AddListener(ClickBack);
	}

	private void PageDown()
	{
		// Float division lets a partial last page be reached: with 9 ids, 9 / 4 = 2.25 allows
		// pages 2 and 3 but stops at 3.
		if((float)Singleton<ShopModel>.Instance.m_ListId.Count / m_aPageNum > m_pageIndex)
		{
			m_pageIndex++;
			PageChange();
		}
	}

	private void PageUP()
	{
		if(m_pageIndex > 1)
		{
			m_pageIndex--;
			PageChange();
		}
	}

	void PageChange()
	{

		// The total shown is (int)((count + 1) / 4 + 0.5); for 9 ids, 10 / 4 + 0.5 = 3.
		ChangeText(Data.PageNum, $"{m_pageIndex}/{(int)((float)(Singleton<ShopModel>.Instance.m_ListId.Count + 1) / m_aPageNum + 0.5f)}");
		for(int i = 0; i < m_aPageNum; i++)
		{
			// Slots past the end of the list throw on the index lookup and are hidden in the
			// catch.
			try
			{
				int id = Singleton<ShopModel>.Instance.m_ListId[(m_pageIndex - 1) * m_aPageNum + i];
				m_GoodsItems[i].Set(id, Singleton<ShopModel>.Instance.GetMoney(id));
			}
			catch
			{
				m_GoodsItems[i].SetActive(false);
			}
		}
	}

	int m_money;

	protected override void OnUpdata()
	{
		// m_money starts at 0, so the label is only written once Money differs from the cached
		// value.
		if(Singleton<PlayerModel>.Instance.Money != m_money)
		{
			m_money = Singleton<PlayerModel>.Instance.Money;
			ChangeText(Data.Money, m_money.ToString());
		}
	}

	public void ClickBack()
	{
		UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UiTradingCenter);
	}
}
