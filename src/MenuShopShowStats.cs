using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of bars for one stat in a shop: the first bars show the stat, the next ones show what an
/// upgrade adds, the rest are empty.
/// </summary>
public class MenuShopShowStats : MonoBehaviour
{
    public StatToShow Stat;
    public List<Image> Bars = new List<Image>();
    public Color FilledColor = Color.white;
    public Color ExtraColor = Color.green;
    public Color EmptyColor = Color.black;

    public void ShowBars(int amount, int extra)
    {
        for (int i = 0; i < Bars.Count; i++)
        {
            Bars[i].color = i < amount ? FilledColor : i < amount + extra ? ExtraColor : EmptyColor;
        }
    }
}
