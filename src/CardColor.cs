using UnityEngine;

/// <summary>
/// The colours of cards, fields and tokens; none is the colour of a field that no token has taken.
/// The values follow the card materials card_1 to card_4.
/// </summary>
public enum CardColor
{
    none,
    yellow,
    blue,
    green,
    red
}

public static class CardColorExtensions
{
    public static Color MaterialColor(this CardColor cardColor)
    {
        return CardColors.MaterialColor(cardColor);
    }
}
