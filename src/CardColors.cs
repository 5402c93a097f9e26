/*
 * Maps the four card colors to display RGBA values and picks one at random. It also converts
 * four-element color arrays between the enum and its integer values.
 */
using System;
using UnityEngine;

public class CardColors
{
    public static Color MaterialColor(CardColor cardColor) {
        switch (cardColor) {
            case CardColor.yellow:
                return new Color(1f, 0.8666f, 0f, 1f);
            case CardColor.blue:
                return new Color(0f, 0.3764706f, 0.68235296f, 1f);
            case CardColor.green:
                return new Color(0f, 0.64705884f, 0.31764707f, 1f);
            case CardColor.red:
                return new Color(0.9254902f, 0.10980392f, 0.101960786f, 1f);
            default:
                // Any value other than the four named colors renders white.
                return Color.white;
        }
    }

    public static CardColor[] Colors()
    {
        // A new array is built on every call, so callers may modify it.
        CardColor[] colors = { CardColor.yellow, CardColor.red, CardColor.blue, CardColor.green };
        return colors;
    }

    public static CardColor Random()
    {
        CardColor[] allColors = Colors();
        // The integer Range excludes its upper bound, so each of the four colors is equally
        // likely.
        int random = UnityEngine.Random.Range(0, allColors.Length);
        return allColors[random];
    }


    public static int[] intColors(CardColor[] colors)
    {
        int[] intColors = new int[4];

        // Exactly four entries are copied: a shorter input throws, and extra entries are dropped.
        for (int i = 0; i < 4; i++) {
            intColors[i] = (int) colors[i];
        }

        return intColors;
    }

    public static CardColor[] enumColors(int[] colors)
    {
        CardColor[] cardColors = new CardColor[4];

        for (int i = 0; i < 4; i++) {
            cardColors[i] = (CardColor)colors[i];
        }

        return cardColors;
    }
}
