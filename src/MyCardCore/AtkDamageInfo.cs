/*
 * Supplies a card's attack damage: a fixed override when one is set, otherwise the card's Atk;
 * Reset clears the override.
 */
using UnityEngine;

namespace MyCardCore
{
    //攻击伤害信息
    public class AtkDamageInfo
    {
        private CardEntity m_Card;

        //伤害值是否固定
        public bool m_IsFixed = false;
        //固定的伤害值
        public int m_FixedValue = 0;

        public AtkDamageInfo(CardEntity card)
        {
            m_Card = card;
        }

        public int Value
        {
            get
            {
                int val = 0;

                //是否是固定伤害值
                if (m_IsFixed == true)
                {
                    val = m_FixedValue;
                }
                else
                {
                    // Read anew on each get, so Atk changes show up whenever no fixed value is
                    // set.
                    val = m_Card.Atk;
                }

                return val;
            }
        }

        public void Reset()
        {
            m_IsFixed = false;
            m_FixedValue = 0;
        }
    }

}
