// Plain stand-in for the game's card data (global namespace), not the game: a card's info, its
// stat lines, colour themes and categories. The card's other components are its template stats.
using System.Collections.Generic;
using UnityEngine;

public class CardInfo : MonoBehaviour
{
    public enum Rarity { Common, Uncommon, Rare }

    public string cardName;
    public string cardDescription;
    public Rarity rarity;
    public CardThemeColor.CardThemeColorType colorTheme;
    public CardInfoStat[] cardStats;
    public CardCategory[] categories = new CardCategory[0];
}

public class CardInfoStat
{
    public enum SimpleAmount { notAssigned }

    public bool positive;
    public string stat;
    public string amount;
    public SimpleAmount simepleAmount;
}

public class CardThemeColor
{
    public enum CardThemeColorType { DestructiveRed, FirepowerYellow, DefensiveBlue, TechWhite, PoisonGreen, NatureBrown, ColdBlue, MagicPink }
}

public class CardCategory : Object { }

public class ApplyCardStats : MonoBehaviour { }
