/*
 * Holds one level's settings as public fields with no behaviour; group is an int-to-int dictionary
 * and playerCard holds a CardData.
 */
using MyCardCore;
using System.Collections.Generic;

namespace MyCore
{
    public class LevelData
    {
        public string id;
        public string name;
        public string icon;
        public string tips;
        public int loseNum;
        public int prize;
        public int gfMinAdd;
        public int gfMaxAdd;
        public int gfSub;
        public int aiMaxAct;
        public string powerRaw;
        public Dictionary<int, int> group;
        public int groupSum;
        public CardData playerCard;
    }
}
