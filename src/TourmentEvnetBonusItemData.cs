/*
 * Holds one row's bonus, a bonus-only display flag and per-bonus-ID counts.
 */
using System.Collections.Generic;

public class TourmentEvnetBonusItemData : DynamicTableElementData
{
    public TourmentEventBonus Data;
    public bool OnlyBonus;
    public Dictionary<int, int> BonusCounter = new Dictionary<int, int>();
}
