/*
 * Holds one card's definition and derives its game rules from it. Name and Description come from
 * the Cards language sheet by id, unless Test is set, in which case the values stored through the
 * setters are returned. Hero clones share a base id and differ only in high Id bits. The width of
 * those bits comes from the current balance, and HeroCloneMask, IsBaseCard, BaseCardId and
 * GetAllClonesID all rely on it. Clone, ResetToData and ReturnToOriginalForm rebuild the skill
 * list with Skill.Clone so that two cards never share a list.
 */
using System;
using System.Collections.Generic;

public class CardData {
	public string AvatarId = "dzin_dol";
	public int Id;
	public bool Test;
	public bool ShowInAlbum = true;
	
	private string _name;
	private string _desc;

	public string Name {
		// Outside test mode the setter's value is ignored and the text is read by NameID on every
		// get.
		get { return Test ? _name : LanguageManager.Instance.Text[Sheet.Cards, NameID]; }
		set { _name = value; }
	}

	public string Description {
		get {
			return Test ? _desc : LanguageManager.Instance.Text[Sheet.Cards, DescriptionID];
		}
		set { _desc = value; }
	}

	public int NameID;
	public int DescriptionID;
	public string ImageId;
	public CardFraction Fraction;
	public CardRarity Rarity;
	public CardType Type;
	public CardElement Element;
	
	/// <summary>
	/// Each element beats one other: Fire beats Wood, Water beats Fire, Wood beats Water. Any other
	/// element, Ash included, yields Ash.
	/// </summary>
	public CardElement WeakerElement {
		get {
			if (Element == CardElement.Fire) {
				return CardElement.Wood;
			}
			if (Element == CardElement.Water) {
				return CardElement.Fire;
			}
			if (Element == CardElement.Wood) {
				return CardElement.Water;
			}
			return CardElement.Ash;
		}
	}
	
	/// <summary>
	/// The order of checks matters: the Hero type overrides rarity, Base gives Paper, Common
	/// gives Bronze, Uncommon gives Silver, and every other rarity gives Gold.
	/// </summary>
	public CardFacture Facture {
		get {
			if (Type==CardType.Hero) {
				return CardFacture.Hero;
			}
			if (Rarity==CardRarity.Base) {
				return CardFacture.Paper;
			}
			if (Rarity == CardRarity.Common) {
				return CardFacture.Bronze;
			}
			else if (Rarity == CardRarity.Uncommon) {
				return CardFacture.Silver;
			}			
			return CardFacture.Gold;
		}
	}

	public List<Skill> Skills = new List<Skill>();
	public List<int> MercenaryList = new List<int>();
	public List<ParameterActivation> SkillSlots = new List<ParameterActivation>();
	public int Value;
	public int CampaignValue;
	public CharacterVoice Voice;
	public int ForgePrice;
	
	/// <summary>
	/// Returns the slots that no skill's Activation fills. List.Remove drops only the first match,
	/// so each skill uses up one slot. For example, slots [Instant, Passive] with a single Instant
	/// skill give [Passive].
	/// </summary>
	public List<ParameterActivation> FreeSkillSlots {
		get {
			if (SkillSlots.Count == 0 || SkillSlots.Count == Skills.Count) {
				return new List<ParameterActivation>();
			}
			var slots = new List<ParameterActivation>(SkillSlots);
			for (var i = 0; i < Skills.Count; i++)
			{
				slots.Remove(Skills[i].Activation);
			}
			return slots;
		}
	}

	public bool ThreeSkillHero {
		get {
			return Type==CardType.Hero && Skills.Count == 3;
		}
	}

	/// <summary>
	/// The value -1 forces the mask to be built on the first read. The cache is static and shared
	/// by all cards, and it is rebuilt whenever the balance's bit count changes.
	/// </summary>
	private static int lastHeroBits = -1; 
	private static int heroCloneMask;
	public static int HeroCloneMask
	{
		get
		{
			if (lastHeroBits != BalanceInterface.GetCurrentBalance().BitsForHeroClones)
			{
				heroCloneMask = 0;
				// Bits are set from bit 30 downward, so the sign bit stays clear. For example,
				// with 2 bits, bits 30 and 29 are set and the mask is 0x60000000.
				var startBit = 30; 
				for (int i = 0; i < BalanceInterface.GetCurrentBalance().BitsForHeroClones; i++)
				{
					heroCloneMask += ( 1 << ( (startBit - i) & 31) ) ;
				}
				lastHeroBits = BalanceInterface.GetCurrentBalance().BitsForHeroClones;
			}
			return heroCloneMask;
		}
	}
	
	public bool IsBaseCard
	{
		get
		{
			if (Type == CardType.Mercenary) return true;
			// Mercenaries always count as base cards, while other cards count as base only when no
			// clone bit is set.
			return ((Id & HeroCloneMask) == 0);
		}
	}
	
	public int BaseCardId
	{
		get
		{
			return (Id & ~HeroCloneMask);
		}
	}
	
	public bool IsScroll() {
		for (var i = 0; i < Skills.Count; i++) {
			if (Skills[i].Activation == ParameterActivation.Scroll) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Adds up the skills' RiskValue, then adds the balance's element or Ash value. It subtracts
	/// the faction bonus only when the owner's faction is not None and matches the card's faction,
	/// and it floors the result at MinCardValue. For example, risks 3 and 4, an element value of 2
	/// and a bonus of 5 give 4.
	/// </summary>
	public int GetCardValue(CardFraction ownerFaction)
	{
		var value = 0;
		var cb = BalanceInterface.GetCurrentBalance();
		for (var i = 0; i < Skills.Count; i++) {
			value += Skills[i].RiskValue;
		}
		if (Element != CardElement.Ash) {
			value += cb.CardElementValue;
		} else {
			value += cb.CardAshValue;
		}
		if (ownerFaction != CardFraction.None && ownerFaction == Fraction)
		{
			value -= cb.BonusForPlayerFaction;
		}
		if (value < cb.MinCardValue)
		{
			value = cb.MinCardValue;
		}

		return value;
	}

	/// <summary>
	/// Compares only the Id and the number of skills, never the skills' contents.
	/// </summary>
	public bool IsTheSameCardInCardsAlbum(CardData other)
	{
		return (Id == other.Id && Skills.Count==other.Skills.Count);
	}

	/// <summary>
	/// The skills are sorted on a copy, so the order of Skills does not matter and the list itself
	/// is left untouched. All clones map to their base id, so skill ids 5 and 2 on base 12 give
	/// "12_2_5".
	/// </summary>
	public string GetUniqueID()
	{
		var id = BaseCardId.ToString(); 
		var skillsList = new List<Skill>(Skills);
		skillsList.Sort((x, y) => x.Id.CompareTo(y.Id));
		foreach (var skill in skillsList)
		{ 
			id+="_"+skill.Id;
		}
		return id;
	}

	public override string ToString() {
		var def = Id + " - Name: " + Name +
		"\nDescription: " + Description +
		"\nImageId" + ImageId +
		"\nRarity: " + Rarity +
		"\nType: " + Type +
		"\nElement: " + Element;

		var skillsDef = "\n\n ### Skills: ###\n";
		foreach (var skill in Skills) {
			skillsDef += "\n - " + skill.ToString() ;
		}
		return def + skillsDef + "\n\n";
	}

	/// <summary>
	/// New lists are built, so the copy's lists can be edited without touching the source's lists.
	/// </summary>
	public CardData Clone() {
		var copy = new CardData();
		// Copy all the values instead of the reference
		copy.Id = Id;
		copy.NameID = NameID;
		copy.DescriptionID = DescriptionID;
		copy.ImageId = ImageId;
		copy.Rarity = Rarity;
		copy.Type = Type;
		copy.Element = Element;
		copy.Value = Value;
		copy.Fraction = Fraction;
		copy.Skills = new List<Skill> ();
		copy.SkillSlots = new List<ParameterActivation>(SkillSlots);
		copy._desc = _desc;
		copy._name = _name;
		copy.Test = Test;
		copy.MercenaryList = new List<int>(MercenaryList);
		copy.ShowInAlbum = ShowInAlbum;
		copy.CampaignValue = CampaignValue;
		copy.Voice = Voice;
		copy.ForgePrice = ForgePrice;

		foreach (var skill in Skills) {
			var skillCopy = skill.Clone();
			copy.Skills.Add (skillCopy);
		}

		return copy;
	}

	/// <summary>
	/// Rebuilds Skills from clones and copies the listed fields. Id, Test, the stored name and
	/// description, and MercenaryList are not changed.
	/// </summary>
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
		Skills.Clear();
		SkillSlots.Clear();
		foreach (var skill in data.Skills)
		{
			Skills.Add(skill.Clone());
		}
		foreach (var slot in data.SkillSlots)
		{
			SkillSlots.Add(slot);
		}
	}

	public int Hash(int cardId) {
		// This is a weighted sum. Each enum is offset by 1 so that a value of 0 still counts.
		var value = 97 * ((int) Rarity + 1) + 43 * ((int) Type + 1) + 23 * ((int) Element + 1) + 17 * Value;
		// Starting all of these five at +1 fixes the issue where a card has 1 skill that starts at ID 0
		for (var i = 0; i < Skills.Count; i++) {
			var skill = Skills[i];
			// cardId is added inside the 61 factor for every skill, so the same skills on
			// different cards hash differently.
			value += 11 * (skill.Id + 1) + 61 * ((int) skill.SkillState + cardId*1277);
			// Only the first three choices are weighted, by 13, 7 and 3. Any later choices add
			// nothing.
			for (var j = 0; j < skill.Choices.Length; j++) {
				if (j == 0) {
					value += 13 * (skill.Choices[j] + 1);
				} else if (j == 1) {
					value += 7 * (skill.Choices[j] + 1);
				} else if (j == 2) {
					value += 3 * (skill.Choices[j] + 1);
				}
			}
		}
		return value;
	}

	/// <summary>
	/// The result depends on skill order, with weights 11 for the first skill, 61 for the second
	/// and 17 for the rest. For example, element value 0 with skill ids 0 and 4 gives 23 + 11 + 305
	/// = 339.
	/// </summary>
	public int CheckUnique() {
		var value = 23*((int)Element+1);
		for (var i = 0; i < Skills.Count; i++) {
			value += (i == 0 ? 11 : i == 1 ? 61 : 17) * (Skills[i].Id + 1);
		}
		return value;
	}

	public bool ContainsSkillById(MechanicsId id) {
		for (var i = 0; i < Skills.Count; i++) {
			if (Skills[i].MechanicsId == id) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first matching skill, or null if none matches.
	/// </summary>
	public Skill GetSkillById(MechanicsId id) {
		for (var i = 0; i < Skills.Count; i++) {
			if (Skills[i].MechanicsId == id) {
				return Skills[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The loop runs to the end, so when several skills share the id, only the last match is
	/// removed.
	/// </summary>
	public void RemoveSkillById(MechanicsId id) {
		Skill removalSkill = null;
		for (var i = 0; i < Skills.Count; i++) {
			if (Skills[i].MechanicsId == id) {
				removalSkill = Skills[i];
			}
		}
		if (removalSkill != null) {
			Skills.Remove(removalSkill);
		}
	}

	public bool ContainsSkill(int id) {
		for (var i = 0; i < Skills.Count; i++) {
			if (Skills[i].Id == id) {
				return true;
			}
		}
		return false;
	}

	public Skill GetSkill(int id) {
		for (var i = 0; i < Skills.Count; i++) {
			if (Skills[i].Id == id) {
				return Skills[i];
			}
		}
		return null;
	}

	/// <summary>
	/// When ids repeat, the last match is removed and the others stay.
	/// </summary>
	public void RemoveSkill(int id) {
		Skill removalSkill = null;
		for (var i = 0; i < Skills.Count; i++) {
			if (Skills[i].Id == id) {
				removalSkill = Skills[i];
			}
		}
		if (removalSkill!=null) {
			Skills.Remove(removalSkill);
		}
	}

	/// <summary>
	/// Restores only the skills, as clones, and the Element. All other fields keep their current
	/// values.
	/// </summary>
	public void ReturnToOriginalForm(CardData original)
	{
		Skills.Clear();
		foreach (var skill in original.Skills)
		{
			var copy = skill.Clone();
			Skills.Add(copy);
		}
		Element=original.Element;
	}

	/// <summary>
	/// Collects skill Ids, not list indices, for skills with no activation and no state.
	/// </summary>
	public List<int> GetSkillsCanBeActivated() {
		var indices = new List<int>();
		for (var i = 0; i < Skills.Count; i++) {
			if (Skills[i].Activation==ParameterActivation.None && Skills[i].SkillState==Skill.State.None) {
				indices.Add(Skills[i].Id);
			}
		}
		return indices;
	}

	/// <summary>
	/// Returns the first Scroll skill, or null if there is none.
	/// </summary>
	public Skill GetScrollSkill() {
		for (var i = 0; i < Skills.Count; i++) {
			if (Skills[i].Activation == ParameterActivation.Scroll) {
				return Skills[i];
			}
		}
		return null;
	}

	public Skill GetInstantSkill() {
		for (var i = 0; i < Skills.Count; i++) {
			if (Skills[i].Activation == ParameterActivation.Instant) {
				return Skills[i];
			}
		}
		return null;
	}

	public Skill GetPassiveSkill() {
		for (var i = 0; i < Skills.Count; i++) {
			if (Skills[i].Activation == ParameterActivation.Passive) {
				return Skills[i];
			}
		}
		return null;
	}

	public string ProcessText(string text) {
		var weakerElement = WeakerElement;
		var card = Name;
		// Any weaker element other than Fire or Water, Ash included, is written as "tree".
		var element = weakerElement == CardElement.Fire ? "fire" : (weakerElement==CardElement.Water ? "water":"tree"); 

		return text
			.Replace("$card$", card)
			.Replace("$weaker_element$", element);
	}

	/// <summary>
	/// Mercenaries get an empty list. Index 0 is the base id itself. For example, base 12 with a
	/// shift of 29 gives 12, 12 + 536870912, and so on.
	/// </summary>
	public List<int> GetAllClonesID()
	{
		if (Type == CardType.Mercenary) return new List<int>();
		var baseId = BaseCardId;
		var clones = new List<int>(BalanceInterface.GetCurrentBalance().MaxSupportedHeroClones);
		for (var i = 0; i < BalanceInterface.GetCurrentBalance().MaxSupportedHeroClones; i++)
		{
			clones.Add(baseId + (i << BalanceInterface.GetCurrentBalance().HeroCloneBinaryShift));
		}
		return clones;
	}
}
