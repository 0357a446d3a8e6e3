/*
 * Holds a card's configured stats and turns a '|'-separated power string into power lists and
 * display text. The constructor looks up each power name in the CardDataModel singleton, keeps
 * only names that resolve, and builds rich-text title and detail strings. CreateEntity then wraps
 * this shared data in a per-match CardEntity.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using MyCore;
using static CardDataModel;

namespace MyCardCore
{
    public class CardData
    {
        public int Id;
        public string Name;
        public int Atk;
        public int Life;
        public int Alive;
        public int Level;
        public string IconPath;
        public string PowerDetails;
        public string PowerTitel;
        public List<string> ListAllPower = new List<string>();
        public List<string> ListUsePower = new List<string>();

        /// <summary>
        /// Newtonsoft binds JSON properties to these parameters by name. The constructor itself
        /// does not assign Alive.
        /// </summary>
        [JsonConstructor]
        public CardData(int id, string name, int level, int atk, int life, string iconName, string powerRaw = null)
        {
            Id = id;
            Name = name;
            Atk = atk;
            Life = life;
            Level = level;
            IconPath = iconName;
            if (!string.IsNullOrEmpty(powerRaw))
            {
                var Powers = powerRaw.Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);
                foreach (var power in Powers)
                {
                    PowerData data = Singleton<CardDataModel>.Instance.GetPowerData(power);
                    // Names with no power data are dropped from every list and string.
                    if (data != null)
                    {
                        string titel = power;
                        ListAllPower.Add(power);
                        if (data.target != E_PowerTarget.Null)
                        {
                            ListUsePower.Add(power);
                            titel = "<i>" + power + "</i>";
                        }
                        // Example: "A|B", where only A has a target, gives ListAllPower [A,B],
                        // ListUsePower [A] and PowerTitel "<i>A</i> B". PowerDetails becomes A's
                        // detail, the 120% tag, a newline with the 100% tag, then B's detail.
                        if (!string.IsNullOrEmpty(PowerDetails))
                        {
                            PowerDetails += "\n<line-height=100%>";
                            PowerTitel += " ";
                        }

                        PowerDetails += data.detail + "<line-height=120%>";
                        PowerTitel += titel;
                    }

                }
            }


        }
        public CardEntity CreateEntity(PlayerEntity player)
        {
            return new CardEntity(player, this);
        }

    }
}
