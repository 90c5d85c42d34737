/*
 * Builds CardData objects from two card formats and registers each with CardsInterface.AddCard.
 * The dictionary path reads named JSON fields, turns 1-based card and skill ids into 0-based ones,
 * records slot types, computes Value from the parsed skills and sets a voice by card id. The
 * string path reads comma-separated test cards, marks them Test so name and description stay as
 * given, and resolves '.'-separated skill ids without any shift. Skills are fetched from
 * SkillsInterface, and ids it does not return are dropped, so the skill list on a card depends on
 * what SkillsInterface already holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class CardsParser
{
    /// <summary>
    /// Each element is cast to a string-keyed dictionary; an element of another type throws
    /// InvalidCastException in the foreach.
    /// </summary>
    public void Parse(List<object> cardsData)
    {
        foreach (Dictionary<string, object> c in cardsData)
            ParseJSONCard(c);
    }

    /// <summary>
    /// Each element must be a JSONObject whose str is one comma-separated card line for ParseCard.
    /// </summary>
    public void Parse(ArrayList cardsData)
    {
        foreach (var c in cardsData)
            ParseCard(((JSONObject)c).str);
    }


    private void ParseJSONCard(Dictionary<string, object> cardData)
    {
        var card = new CardData();
        // The source cardId is 1-based; subtracting 1 gives the 0-based Id used by the voice
        // switch and AddCard, e.g. cardId 5 becomes Id 4.
        card.Id = int.Parse(cardData["cardId"].ToString()) - 1;
        card.NameID = int.Parse(cardData["googleDocsTitleId"].ToString());
        card.DescriptionID = int.Parse(cardData["googleDocsDescId"].ToString());
        // Keeps only the file name without folder or extension, e.g. "art/hero_01.png" gives
        // "hero_01".
        card.ImageId = Path.GetFileNameWithoutExtension(cardData["graphic"].ToString());
        // Enum fields arrive as integers and are cast without range checks, so an unknown number
        // gives an undefined enum value rather than an error.
        card.Fraction = (CardFraction)int.Parse(cardData["fraction"].ToString());
        card.Type = (CardType)int.Parse(cardData["type"].ToString());
        // cardValue goes to CampaignValue, not Value; Value is computed below.
        card.CampaignValue = int.Parse(cardData["cardValue"].ToString());
        card.Element = (CardElement)int.Parse(cardData["element"].ToString());
        card.Rarity = (CardRarity)int.Parse(cardData["rarity"].ToString());
        // Only the value 1 shows the card in the album; any other number hides it.
        card.ShowInAlbum = int.Parse(cardData["cardCollection"].ToString()) == 1;
        // Skills must be in place before the next line, because GetCardValue sums their RiskValue.
        ParseSkills(ref card, (List<object>)cardData["slots"]);
        // CardFraction.None skips the owner-faction discount, so Value is the faction-neutral cost
        // clamped to the balance minimum.
        card.Value = card.GetCardValue(CardFraction.None);

        // Voices are chosen by 0-based Id; an Id outside 0 to 135 leaves Voice at its default enum
        // value.
        switch (card.Id)
        {
            case 0: card.Voice = CharacterVoice.MaleMonster; break;
            case 1: card.Voice = CharacterVoice.MaleMonster; break;
            case 2: card.Voice = CharacterVoice.MaleMonster; break;
            case 3: card.Voice = CharacterVoice.MaleMonster; break;
            case 4: card.Voice = CharacterVoice.FemaleMonster; break;
            case 5: card.Voice = CharacterVoice.FemaleMonster; break;
            case 6: card.Voice = CharacterVoice.Goblin; break;
            case 7: card.Voice = CharacterVoice.Goblin; break;
            case 8: card.Voice = CharacterVoice.MaleMonster; break;
            case 9: card.Voice = CharacterVoice.FemaleMonster; break;
            case 10: card.Voice = CharacterVoice.MaleMonster; break;
            case 11: card.Voice = CharacterVoice.MaleMonster; break;
            case 12: card.Voice = CharacterVoice.MaleMonster; break;
            case 13: card.Voice = CharacterVoice.MaleMonster; break;
            case 14: card.Voice = CharacterVoice.FemaleMonster; break;
            case 15: card.Voice = CharacterVoice.MaleMonster; break;
            case 16: card.Voice = CharacterVoice.MaleMonster; break;
            case 17: card.Voice = CharacterVoice.Goblin; break;
            case 18: card.Voice = CharacterVoice.MaleMonster; break;
            case 19: card.Voice = CharacterVoice.MaleMonster; break;
            case 20: card.Voice = CharacterVoice.MaleMonster; break;
            case 21: card.Voice = CharacterVoice.MaleMonster; break;
            case 22: card.Voice = CharacterVoice.MaleMonster; break;
            case 23: card.Voice = CharacterVoice.MaleMonster; break;
            case 24: card.Voice = CharacterVoice.MaleMonster; break;
            case 25: card.Voice = CharacterVoice.Jarved; break;
            case 26: card.Voice = CharacterVoice.FemaleMonster; break;
            case 27: card.Voice = CharacterVoice.MaleMonster; break;
            case 28: card.Voice = CharacterVoice.FemaleMonster; break;
            case 29: card.Voice = CharacterVoice.MaleMonster; break;
            case 30: card.Voice = CharacterVoice.MaleMonster; break;
            case 31: card.Voice = CharacterVoice.MaleMonster; break;
            case 32: card.Voice = CharacterVoice.FemaleMonster; break;
            case 33: card.Voice = CharacterVoice.FemaleMonster; break;
            case 34: card.Voice = CharacterVoice.MaleMonster; break;
            case 35: card.Voice = CharacterVoice.MaleMonster; break;
            case 36: card.Voice = CharacterVoice.FemaleMonster; break;
            case 37: card.Voice = CharacterVoice.FemaleMonster; break;
            case 38: card.Voice = CharacterVoice.MaleMonster; break;
            case 39: card.Voice = CharacterVoice.MaleMonster; break;
            case 40: card.Voice = CharacterVoice.MaleMonster; break;
            case 41: card.Voice = CharacterVoice.Goblin; break;
            case 42: card.Voice = CharacterVoice.MaleMonster; break;
            case 43: card.Voice = CharacterVoice.Goblin; break;
            case 44: card.Voice = CharacterVoice.Goblin; break;
            case 45: card.Voice = CharacterVoice.MaleMonster; break;
            case 46: card.Voice = CharacterVoice.MaleMonster; break;
            case 47: card.Voice = CharacterVoice.MaleMonster; break;
            case 48: card.Voice = CharacterVoice.MaleMonster; break;
            case 49: card.Voice = CharacterVoice.Goblin; break;
            case 50: card.Voice = CharacterVoice.Goblin; break;
            case 51: card.Voice = CharacterVoice.MaleMonster; break;
            case 52: card.Voice = CharacterVoice.MaleMonster; break;
            case 53: card.Voice = CharacterVoice.FemaleMonster; break;
            case 54: card.Voice = CharacterVoice.FemaleMonster; break;
            case 55: card.Voice = CharacterVoice.MaleMonster; break;
            case 56: card.Voice = CharacterVoice.MaleMonster; break;
            case 57: card.Voice = CharacterVoice.FemaleMonster; break;
            case 58: card.Voice = CharacterVoice.MaleMonster; break;
            case 59: card.Voice = CharacterVoice.MaleMonster; break;
            case 60: card.Voice = CharacterVoice.MaleMonster; break;
            case 61: card.Voice = CharacterVoice.FemaleMonster; break;
            case 62: card.Voice = CharacterVoice.MaleMonster; break;
            case 63: card.Voice = CharacterVoice.MaleMonster; break;
            case 64: card.Voice = CharacterVoice.MaleMonster; break;
            case 65: card.Voice = CharacterVoice.FemaleMonster; break;
            case 66: card.Voice = CharacterVoice.MaleMonster; break;
            case 67: card.Voice = CharacterVoice.Goblin; break;
            case 68: card.Voice = CharacterVoice.MaleMonster; break;
            case 69: card.Voice = CharacterVoice.MaleMonster; break;
            case 70: card.Voice = CharacterVoice.Jarved; break;
            case 71: card.Voice = CharacterVoice.FemaleMonster; break;
            case 72: card.Voice = CharacterVoice.FemaleMonster; break;
            case 73: card.Voice = CharacterVoice.Goblin; break;
            case 74: card.Voice = CharacterVoice.Goblin; break;
            case 75: card.Voice = CharacterVoice.MaleMonster; break;
            case 76: card.Voice = CharacterVoice.MaleMonster; break;
            case 77: card.Voice = CharacterVoice.MaleMonster; break;
            case 78: card.Voice = CharacterVoice.MaleMonster; break;
            case 79: card.Voice = CharacterVoice.MaleMonster; break;
            case 80: card.Voice = CharacterVoice.MaleMonster; break;
            case 81: card.Voice = CharacterVoice.MaleMonster; break;
            case 82: card.Voice = CharacterVoice.MaleMonster; break;
            case 83: card.Voice = CharacterVoice.MaleMonster; break;
            case 84: card.Voice = CharacterVoice.MaleMonster; break;
            case 85: card.Voice = CharacterVoice.MaleMonster; break;
            case 86: card.Voice = CharacterVoice.MaleMonster; break;
            case 87: card.Voice = CharacterVoice.MaleMonster; break;
            case 88: card.Voice = CharacterVoice.MaleMonster; break;
            case 89: card.Voice = CharacterVoice.MaleMonster; break;
            case 90: card.Voice = CharacterVoice.MaleMonster; break;
            case 91: card.Voice = CharacterVoice.MaleMonster; break;
            case 92: card.Voice = CharacterVoice.MaleMonster; break;
            case 93: card.Voice = CharacterVoice.MaleMonster; break;
            case 94: card.Voice = CharacterVoice.MaleMonster; break;
            case 95: card.Voice = CharacterVoice.MaleMonster; break;
            case 96: card.Voice = CharacterVoice.MaleMonster; break;
            case 97: card.Voice = CharacterVoice.FemaleMonster; break;
            case 98: card.Voice = CharacterVoice.MaleMonster; break;
            case 99: card.Voice = CharacterVoice.FemaleMonster; break;
            case 100: card.Voice = CharacterVoice.FemaleMonster; break;
            case 101: card.Voice = CharacterVoice.MaleMonster; break;
            case 102: card.Voice = CharacterVoice.MaleMonster; break;
            case 103: card.Voice = CharacterVoice.FemaleMonster; break;
            case 104: card.Voice = CharacterVoice.MaleMonster; break;
            case 105: card.Voice = CharacterVoice.FemaleMonster; break;
            case 106: card.Voice = CharacterVoice.MaleMonster; break;
            case 107: card.Voice = CharacterVoice.MaleMonster; break;
            case 108: card.Voice = CharacterVoice.FemaleMonster; break;
            case 109: card.Voice = CharacterVoice.MaleMonster; break;
            case 110: card.Voice = CharacterVoice.MaleMonster; break;
            case 111: card.Voice = CharacterVoice.MaleMonster; break;
            case 112: card.Voice = CharacterVoice.MaleMonster; break;
            case 113: card.Voice = CharacterVoice.MaleMonster; break;
            case 114: card.Voice = CharacterVoice.FemaleMonster; break;
            case 115: card.Voice = CharacterVoice.MaleMonster; break;
            case 116: card.Voice = CharacterVoice.MaleMonster; break;
            case 117: card.Voice = CharacterVoice.FemaleMonster; break;
            case 118: card.Voice = CharacterVoice.MaleMonster; break;
            case 119: card.Voice = CharacterVoice.MaleMonster; break;
            case 120: card.Voice = CharacterVoice.MaleMonster; break;
            case 121: card.Voice = CharacterVoice.FemaleMonster; break;
            case 122: card.Voice = CharacterVoice.MaleMonster; break;
            case 123: card.Voice = CharacterVoice.FemaleMonster; break;
            case 124: card.Voice = CharacterVoice.MaleMonster; break;
            case 125: card.Voice = CharacterVoice.MaleMonster; break;
            case 126: card.Voice = CharacterVoice.MaleMonster; break;
            case 127: card.Voice = CharacterVoice.MaleMonster; break;
            case 128: card.Voice = CharacterVoice.MaleMonster; break;
            case 129: card.Voice = CharacterVoice.Goblin; break;
            case 130: card.Voice = CharacterVoice.Goblin; break;
            case 131: card.Voice = CharacterVoice.FemaleMonster; break;
            case 132: card.Voice = CharacterVoice.Goblin; break;
            case 133: card.Voice = CharacterVoice.FemaleMonster; break;
            case 134: card.Voice = CharacterVoice.FemaleMonster; break;
            case 135: card.Voice = CharacterVoice.MaleMonster; break;
        }
        // The card is registered under its 0-based Id.
        CardsInterface.AddCard(card, card.Id);
    }

    private void ParseCard(string cardData)
    {
        var card = new CardData();
        // Set so the Name and Description getters return the strings assigned below; NameID and
        // DescriptionID stay 0 for these cards.
        card.Test = true;
        // Fields are comma-separated: 0 id, 1 name, 2 description, 4 fraction, 6 value, 7 element,
        // 8 skills; fields 3 and 5 are not read. The id is taken as given, without the shift used
        // by the JSON path.
        card.Id = int.Parse(cardData.Split(',')[0]);
        // A name containing ':' is read as sheet:row and looked up in LanguageManager, e.g. "2:15"
        // reads row 15 of sheet 2; any other text is the name itself, so a literal name cannot
        // contain ':'.
        card.Name = cardData.Split(',')[1].Contains(":")
                    ? LanguageManager.Instance.Text[(Sheet)int.Parse(cardData.Split(',')[1].Split(':')[0]), int.Parse(cardData.Split(',')[1].Split(':')[1])]
            : cardData.Split(',')[1];
        // Field 2 follows the same sheet:row-or-literal rule as the name.
        card.Description = cardData.Split(',')[2].Contains(":")
                           ? LanguageManager.Instance.Text[(Sheet)int.Parse(cardData.Split(',')[2].Split(':')[0]), int.Parse(cardData.Split(',')[2].Split(':')[1])]
            : cardData.Split(',')[2];
        // Borrows the image of a card picked by TequilaRandom from the range 0 to Id-1, so it
        // relies on cards with lower ids already being registered with CardsInterface.
        card.ImageId = CardsInterface.GetCardById(TequilaRandom.Main.Range(0, card.Id-1)).ImageId;
        card.Fraction = (CardFraction)int.Parse(cardData.Split(',')[4]);
        // Type and Rarity are fixed here, so Facture is Silver for every string-parsed card.
        card.Type = CardType.Mercenary;
        // Value comes straight from field 6 and is not run through GetCardValue.
        card.Value = int.Parse(cardData.Split(',')[6]);
        card.Element = (CardElement)int.Parse(cardData.Split(',')[7]);
        card.Rarity = CardRarity.Uncommon;
        card.ShowInAlbum = true;
        card.Skills = new List<Skill>();
        // SkillSlots stays empty on this path, so FreeSkillSlots is always empty for these cards.
        card.Skills = ParseSkills(cardData.Split(',')[8]);
        // Uses the raw id from field 0, the same number already stored in card.Id.
        CardsInterface.AddCard(card, int.Parse(cardData.Split(',')[0]));
    }


    /// <summary>
    /// Each entry in skillData describes one slot: a non-null slotType adds a slot, and a non-null
    /// skillId puts a skill on the card.
    /// </summary>
    private void ParseSkills(ref CardData card, List<object> skillData)
    {
        if (skillData.Count < 0)
            return;

        for (int i = 0; i < skillData.Count; ++i) {
            Dictionary<string, object> skill = (Dictionary<string, object>)skillData[i];
            // Both keys must exist in each entry, since a missing key makes the dictionary indexer
            // throw KeyNotFoundException; a null value only skips that part. A null slotType with
            // a skill present lets Skills outnumber SkillSlots.
            if (skill["slotType"] != null)
                card.SkillSlots.Add((ParameterActivation)int.Parse(skill["slotType"].ToString()));
            // A null skillId leaves the slot empty, which FreeSkillSlots later reports as free.
            if (skill["skillId"] == null)
                continue;
            
            // Skill ids are 1-based in this format, e.g. skillId 12 looks up index 11.
            int index = int.Parse(skill["skillId"].ToString()) - 1;
            Skill s = SkillsInterface.GetSkillById(index);
            // Ids that SkillsInterface does not return are dropped without error, leaving their
            // slot free.
            if (s != null)
                card.Skills.Add(s);
        }
    }

    /// <summary>
    /// Parses skill ids separated by '.', e.g. "12.40" looks up ids 12 and 40 with no 1-based
    /// shift.
    /// </summary>
    private List<Skill> ParseSkills(string skillsData)
    {
        string[] splitData = skillsData.Split('.');
        List<Skill> skills = new List<Skill>();
        
        // An empty string splits into one empty element; returning here keeps int.Parse from
        // throwing on it.
        if (splitData.Length == 1 && splitData[0].Length < 1)
            return skills;

        // Any other empty or non-numeric part, such as the middle of "12..40", makes int.Parse
        // throw.
        for (int i = 0; i < splitData.Length; ++i) {
            Skill s = SkillsInterface.GetSkillById(int.Parse(splitData[i]));
            if (s != null)
                skills.Add(s);
        }
        return skills;
    }
}
