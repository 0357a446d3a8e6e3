/*
 * Holds the cards that, in Power.RandomValue, lower the other side's success chance; GameStart
 * clears it.
 */
using System.Collections.Generic;

namespace MyCardCore
{
    public class ProbabilityControl
    {
        public void Clear()
        {
            m_ListEnemyNoProbability.Clear();
        }


        public List<CardEntity> m_ListEnemyNoProbability = new List<CardEntity>();
    }
}
