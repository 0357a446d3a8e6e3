/*
 * Shop entry that shows a card for sale with its price and owned count, and buys one copy when the
 * player has enough money.
 */
using MyCore;
using UnityEngine;

public class UguiGoodsItem : UguiExtend
{
    int m_id;
    int m_money;
    UguiCard card;
    protected override void OnAwake()
    {
        base.OnAwake();
        var cardPrefab = CoreTool.Load<GameObject>("UguiPrefab/Card");
        card = Instantiate(cardPrefab, transform).AddComponent<UguiCard>();
        card.transform.localPosition = GameDefine.GoodsItem.CardPos;
        card.GetChild("PowerBg").SetActive(false);
        GetChild("BtnBuy").MyButton.OnClick.AddListener(ClickBuy);
    }
    public void Set(int id, int money)
    {
        // Any exception while filling the entry hides the entry instead of propagating.
        try
        {
            SetActive(true);
            card.Set(Singleton<CardDataModel>.Instance.FindCard(id));
            ChangeText("Have",Singleton<HoldCardModel>.Instance.GetNum(id).ToString());
            ChangeText("Money", money.ToString());
            m_id = id;
            m_money = money;
        }
        catch 
        {
            SetActive(false);
        }
    }
    void ClickBuy()
    {
        // Equal money is enough: a price of 100 with 100 money leaves 0. One copy is then added
        // and the owned count is shown again.
        if(m_money <= Singleton<PlayerModel>.Instance.Money)
        {
            Singleton<PlayerModel>.Instance.Money -= m_money;
            Singleton<HoldCardModel>.Instance.Add(m_id, 1);
            ChangeText("Have",Singleton<HoldCardModel>.Instance.GetNum(m_id).ToString());
        }
    }
}
