/*
 * Displays one card's data on a card view: each setter writes a value into a named child text or
 * image, and Set fills them all from a CardData.
 */
using DG.Tweening;
using MyCardCore;
using MyCore;
using UnityEngine;
using UnityEngine.UI;

public class UguiCard : UguiExtend
{
    CardEntity m_Card;
    public void Set(CardEntity card)
    {
        Set(card.m_Data);
    }
    public void Set(CardData card)
    {
        Id = card.Id;
        this.Name = card.Name;
        Level = card.Level;
        Atk = card.Atk;
        Life = card.Life;
        Alive = card.Alive;
        PowerText = card.PowerDetails;
        IconPath = card.IconPath;
        ChangeText("PowerTitle", card.PowerTitel);
        // The float cast avoids integer division: Alive 3 and Life 4 give 0.75, not 0.
        Slider.value = (float)card.Alive / card.Life;
        // Clears the selection highlight so a reused view starts unselected.
        Select = false;
    }


    int Id { get; set; }
    string Name { set => ChangeText("Name", value); }
    int Level { set => ChangeText("Level", value.ToString()); }
    int Atk { set => ChangeText("Atk", value.ToString()); }
    int Life { set => ChangeText("Life", value.ToString()); }
    int Alive { set => ChangeText("Alive", value.ToString()); }
    string PowerText { set => ChangeText("Power", value); }
    string IconPath
    {
        set
        {
            var icon = CoreTool.Load<Sprite>(value);
            // When the load returns null, one fixed fallback sprite path is used.
            if (icon == null)
            {
                icon = CoreTool.Load<Sprite>("Card/未知");
            }
            ChangeImage("Icon", icon);
        }
    }
    public bool Select { set => DicImage["Select"].enabled = value; }
}
