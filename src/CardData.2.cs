/*
 * Holds one card's definition and the rules derived from it: identity, localization keys, rarity,
 * type, element, faction, skills and skill slots. Name and Description come either from the
 * localized Cards sheet or, for test cards, from stored strings. Value is a stored field, so
 * changing skills or element does not update it. Unique ids, hashes and value checks are instead
 * computed on demand from the element and the skills. Clone and ResetToData copy skills through
 * Skill.Clone, while ReturnToOriginalForm restores only skills and element from a reference card.
 */
using System;
using System.Collections.Generic;

public class CardData
{
    public int Id;
    /// <summary>
    /// When true, Name and Description return the stored _name and _desc instead of a localized
    /// lookup.
    /// </summary>
    public bool Test;
    private string _name;
    private string _desc;
    public string AvatarId = "dzin_dol";
    /// <summary>
    /// Row keys into the Cards sheet of LanguageManager, read only while Test is false.
    /// </summary>
    public int NameID;
    public int DescriptionID;
    public string ImageId;
    public CardFraction Fraction;
    public CardRarity Rarity;
    public CardType Type;
    public CardElement Element;
    public bool ShowInAlbum = true;
    public List<Skill> Skills = new List<Skill>();
    public List<int> MercenaryList = new List<int>();
    public int Value;
    public int CampaignValue;
    /// <summary>
    /// Activation types the card offers, one entry per slot; skills occupy slots by matching
    /// Activation.
    /// </summary>
    public List<ParameterActivation> SkillSlots = new List<ParameterActivation>();
    public CharacterVoice Voice;
    public string Name
    {
        get {
            return Test ? _name : LanguageManager.Instance.Text[Sheet.Cards, NameID];
        }
        // The setter always stores the string, but the getter shows it only while Test is true.
        set {
            _name = value;
        }
    }

    public string Description
    {
        get {
            return Test ? _desc : LanguageManager.Instance.Text[Sheet.Cards, DescriptionID];
        }
        set {
            _desc = value;
        }
    }

    public CardElement WeakerElement
    {
        get {
            // Fire gives Wood, Water gives Fire, Wood gives Water; Ash or any other element gives
            // Ash.
            switch (Element) {
                case CardElement.Fire:
                    return CardElement.Wood;

                case CardElement.Water:
                    return CardElement.Fire;

                case CardElement.Wood:
                    return CardElement.Water;

                default:
                    return CardElement.Ash;
            }
        }
    }

    public CardFacture Facture
    {
        get {
            // Type is checked before rarity, so a hero of any rarity is Hero; otherwise None,
            // Common and Uncommon map to Paper, Bronze and Silver, and every other rarity to Gold.
            if (Type == CardType.Hero)
                return CardFacture.Hero;
            if (Rarity == CardRarity.None)
                return CardFacture.Paper;
            if (Rarity == CardRarity.Common)
                return CardFacture.Bronze;
            if (Rarity == CardRarity.Uncommon)
                return CardFacture.Silver;
            return CardFacture.Gold;
        }
    }

    public List<ParameterActivation> FreeSkillSlots
    {
        get {
            // No slots, or as many skills as slots, means nothing is free; this shortcut treats
            // each skill as filling one slot.
            if (SkillSlots.Count == 0 || SkillSlots.Count == Skills.Count)
                return new List<ParameterActivation>();
            
            // Works on a copy, so SkillSlots is untouched. Each skill removes the first slot with
            // its Activation, e.g. slots Instant, Passive, Passive with one Passive skill leaves
            // Instant, Passive; a skill with no matching slot removes nothing.
            var freeSlots = new List<ParameterActivation>(SkillSlots);
            for (int i = 0; i < Skills.Count; ++i)
                freeSlots.Remove((Skills[i] as Skill).Activation);

            return freeSlots;
        }
    }

    public bool ThreeSkillHero {
        get {
            return Type == CardType.Hero && Skills.Count == 3;
        }
    }

    public bool IsScroll()
    {
        for (int i = 0; i < Skills.Count; ++i) {
            if ((Skills[i] as Skill).Activation == ParameterActivation.Scroll)
                return true;
        }

        return false;
    }

    public int GetCardValue(CardFraction ownerFaction)
    {
        // Sums each skill's RiskValue, adds the Ash or element cost from the current balance,
        // subtracts the faction bonus, then clamps to MinCardValue. E.g. RiskValues 3 and 2 with
        // element cost 1 give 6, a bonus of 2 leaves 4, and a MinCardValue of 5 raises it to 5.
        int value = 0;
        for (int i = 0; i < Skills.Count; ++i) {
            value += (Skills[i] as Skill).RiskValue;
        }

        if (Element == CardElement.Ash)
            value += BalanceInterface.GetCurrentBalance().CardAshValue;
        else
            value += BalanceInterface.GetCurrentBalance().CardElementValue;

        // An owner faction of None never earns the bonus, even on a card whose own faction is
        // None.
        if (ownerFaction != CardFraction.None && ownerFaction == Fraction)
            value -= BalanceInterface.GetCurrentBalance().BonusForPlayerFaction;
        
        if (value < BalanceInterface.GetCurrentBalance().MinCardValue)
            value = BalanceInterface.GetCurrentBalance().MinCardValue;
        return value;
    }

    public bool IsTheSameCardInCardsAlbum(CardData other)
    {
        // Compares only Id and skill count, so two copies holding different skills of equal number
        // count as the same album entry.
        return (Id == other.Id && Skills.Count == other.Skills.Count);
    }

    public string GetUniqueID()
    {
        string id = Id.ToString();

        // Sorts a copy, so Skills keeps its order and the id does not depend on it, e.g. Id 7 with
        // skills 40 and 12 gives "7_12_40".
        List<Skill> skills = new List<Skill>(Skills);
        skills.Sort(delegate(Skill x, Skill y)
            {
                return x.Id.CompareTo(y.Id);
            });
        foreach (Skill c in skills)
            id += "_" + c.Id;

        return id;
    }

    public override string ToString()
    {
        string cardFormat = Id + " - Name: " + Name + "\nDescription: "
                       + Description + "\nImageId" + ImageId + "\nRarity: " + Rarity + "\nType: " + Type + "\nElement: " + Element;
        string skillsFormat = "\n\n ### Skills: ###\n";

        foreach (Skill s in Skills)
            skillsFormat += "\n - " + s.ToString();

        return cardFormat + skillsFormat + "\n\n";
    }

    public CardData Clone()
    {
        var clone = new CardData();
        clone.Id = Id;
        clone.NameID = NameID;
        clone.DescriptionID = DescriptionID;
        clone.ImageId = ImageId;
        clone.Rarity = Rarity;
        clone.Type = Type;
        clone.Element = Element;
        clone.Value = Value;
        clone.Fraction = Fraction;
        // Lists are new instances and each skill is copied through Skill.Clone, so adding or
        // removing skills on the clone does not affect this card.
        clone.Skills = new List<Skill>();
        clone.SkillSlots = new List<ParameterActivation>(SkillSlots);
        clone._desc = _desc;
        clone._name = _name;
        clone.Test = Test;
        clone.MercenaryList = new List<int>(MercenaryList);
        clone.ShowInAlbum = ShowInAlbum;
        clone.CampaignValue = CampaignValue;
        clone.Voice = Voice;

        foreach (Skill s in Skills) {
            var skillClone = (s as Skill).Clone();
            clone.Skills.Add(skillClone);
        }
        return clone;
    }


    public void ResetToData(CardData data)
    {
        NameID = data.NameID;
        DescriptionID = data.DescriptionID;
        ImageId = data.ImageId;
        Rarity = data.Rarity;
        Type = data.Type;
        Element = data.Element;
        Value = data.Value;
        Fraction = data.Fraction;
        // Lists are cleared and refilled rather than replaced, so outside references to Skills or
        // SkillSlots see the new contents. Id, Test, names, MercenaryList, ShowInAlbum,
        // CampaignValue and Voice keep their current values.
        Skills.Clear();
        SkillSlots.Clear();
        foreach (Skill s in data.Skills) {
            Skills.Add((s as Skill).Clone());
        }

        foreach (ParameterActivation ac in data.SkillSlots) {
            SkillSlots.Add(ac);
        }
    }


    public int Hash(int cardId)
    {
        // Weighted sum in which the +1 offsets keep a zero enum or id from dropping out. E.g.
        // Rarity 1, Type 0, Element 2, Value 4 give 194 + 43 + 69 + 68 = 374 before skills.
        // Overflow wraps in the default unchecked context.
        int value = 97 * ((int)Rarity + 1) + 43 * ((int)Type + 1) + 23 * ((int)Element + 1) + 17 * Value;
        for (int i = 0; i < Skills.Count; ++i) {
            var skill = Skills[i] as Skill;
            // cardId enters once per skill, scaled by 61 * 1277, so the same card data hashes
            // differently under different ids.
            value += 11 * (skill.Id + 1) + 61 * ((int)skill.SkillState + cardId * 1277);
            // Only the first three Choices count, weighted 13, 7 and 3; any later choice is
            // ignored.
            for (int j = 0; j < skill.Choices.Length; ++j) {
                if (j == 0)
                    value += 13 * (skill.Choices[j] + 1);
                else if (j == 1)
                    value += 7 * (skill.Choices[j] + 1);
                else if (j == 2)
                    value += 3 * (skill.Choices[j] + 1);
            }
        }

        return value;
    }

    public int CheckUnique()
    {
        // Uses element and skill ids in list order, with the first skill weighted 11, the second
        // 61 and every later one 17. E.g. element value 0 with skills 4 and 9 gives 23 + 55 + 610
        // = 688.
        int value = 23 * ((int)Element + 1);
        for (int i = 0; i < Skills.Count; ++i) {
            value += (i == 0 ? 11 : i == 1 ? 61 : 17) * (Skills[i].Id + 1);
        }

        return value;
    }


    public bool ContainsSkillById(MechanicsId id)
    {
        for (int i = 0; i < Skills.Count; ++i) {
            if (Skills[i].MechanicsId == id)
                return true;
        }
        return false;
    }

    public Skill GetSkillById(MechanicsId id)
    {
        for (int i = 0; i < Skills.Count; ++i) {
            if (Skills[i].MechanicsId == id)
                return Skills[i];
        }
        return null;
    }

    public void RemoveSkillById(MechanicsId id)
    {
        // The loop keeps the last match, so at most one skill is removed per call even when
        // several share the MechanicsId.
        Skill target = null;
        for (int i = 0; i < Skills.Count; ++i) {
            if (Skills[i].MechanicsId == id)
                target = Skills[i];
        }

        if (target != null)
            Skills.Remove(target);
    }


    /// <summary>
    /// Matches on Skill.Id, whereas the methods above match on MechanicsId.
    /// </summary>
    public bool ContainsSkill(int id)
    {
        for (int i = 0; i < Skills.Count; ++i) {
            if (Skills[i].Id == id)
                return true;
        }
        return false;
    }

    public Skill GetSkill(int id)
    {
        for (int i = 0; i < Skills.Count; ++i) {
            if (Skills[i].Id == id)
                return Skills[i];
        }
        return null;
    }

    public void RemoveSkill(int id)
    {
        // As with RemoveSkillById, only the last matching skill is removed.
        Skill target = null;
        for (int i = 0; i < Skills.Count; ++i) {
            if (Skills[i].Id == id)
                target = Skills[i];
        }

        if (target != null)
            Skills.Remove(target);
    }


    /// <summary>
    /// Restores only skills, as clones, and element; every other field, including Value, keeps its
    /// current state.
    /// </summary>
    public void ReturnToOriginalForm(CardData original)
    {
        Skills.Clear();
        foreach (Skill s in original.Skills) {
            Skill skillClone = (s as Skill).Clone();
            Skills.Add(skillClone);
        }

        Element = original.Element;
    }


    public List<int> GetSkillsCanBeActivated()
    {
        List<int> result = new List<int>();
        for (int i = 0; i < Skills.Count; ++i) {
            // Lists, in list order, the ids of Instant skills whose state is Valid.
            if (Skills[i].Activation == ParameterActivation.Instant && Skills[i].SkillState == SkillState.Valid)
                result.Add(Skills[i].Id);
        }
        return result;
    }

    public Skill GetScrollSkill()
    {
        // Returns the first Scroll skill, or null when there is none; the Instant and Passive
        // getters below follow the same first-match rule.
        for (int i = 0; i < Skills.Count; ++i) {
            if (Skills[i].Activation == ParameterActivation.Scroll)
                return Skills[i];
        }
        return null;
    }

    public Skill GetInstantSkill()
    {
        for (int i = 0; i < Skills.Count; ++i) {
            if (Skills[i].Activation == ParameterActivation.Instant)
                return Skills[i];
        }
        return null;
    }

    public Skill GetPassiveSkill()
    {
        for (int i = 0; i < Skills.Count; ++i) {
            if (Skills[i].Activation == ParameterActivation.Passive)
                return Skills[i];
        }
        return null;
    }


    public string ProcessText(string text)
    {
        CardElement e = WeakerElement;
        string cardName = Name;
        // Any weaker element other than Fire or Water, including Ash, becomes "tree". E.g. a Water
        // card has weaker element Fire and gets "fire", and a Fire card gets "tree".
        string weakerElement = (e == CardElement.Fire ? "fire" : (e == CardElement.Water ? "water" : "tree"));
        // Replace swaps every occurrence of each placeholder; Name is read once, so on a non-test
        // card it is the localized text.
        return text.Replace("$card$", cardName).Replace("$weaker_element$", weakerElement);
    }
}
