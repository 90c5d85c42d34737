/*
 * Keeps the game's tunable balance numbers as public fields with built-in defaults. Most fields
 * are tagged with a CardBalanceField attribute that names a category and a key string, and list
 * fields add index range, default value and offset options. The methods near the end turn these
 * numbers into answers: forge value and price by card facture, forge exchange amounts, and fusion
 * cost, time, required cards and speed-up cost. They also give hero clone bit limits and whether a
 * fusion level is unlocked. Forge exchange and fusion lookups read the MathFunction fields
 * declared last, which have no initializer and must be assigned before those methods run. Fusion
 * cost and time also consult the event from EventHelper.GetEventToShow, which can only lower them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using PelroVo;
using TequilaUtils;


/// <summary>
/// Tunable game balance parameters
/// </summary>
public class Balance
{

	/// <summary>
	/// How much Gold is one Diamond worth
	/// </summary>
	public float ShopDiamondToGoldRatio = 100f;

	/// <summary>
	/// Interval between friend list updates (in hours)
	/// </summary>
	public int GameCenterFriendSynchronizationInterval = 24;

	/// <summary>
	/// The card shift in resources
	/// </summary>
	public const int CardIDShift = -1;	

	#region Lottery
	/// <summary>
	/// Has no CardBalanceField attribute, so unlike the tagged fields around it no key is attached;
	/// it holds 1 unless other code assigns it.
	/// </summary>
	public int LotteryId = 1;

	/// <summary>
	/// Parameter X for trying to roll lottery card
	/// </summary>
	public float LotteryParamX = 0.5f;

	/// <summary>
	/// Parameter Y for trying to roll lottery card
	/// </summary>
	public float LotteryParamY = 1.5f;
	/// <summary>
	/// Tagged with the Gameplay category although it sits among the lottery values; the category
	/// comes from the attribute argument, not from the region it is placed in.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Gameplay, "CURRENCY_GOLD_DIAMOND_EXCHANGE_RATE")]
	public float LotteryGoldDiamondExchangeRate = 0;

	/// <summary>
	/// Probability for card with CardRarity.GoldDoubler appearance
	/// </summary>
	public float LotteryGoldDoublerProbability = 30f;
	
	/// <summary>
	/// Probability for card with CardRarity.PremiumCurrency appearance
	/// </summary>
	public float LotteryPremiumCurrencyProbability = 30f;

	/// <summary>
	/// Probability for card with CardRarity.StandartCurrency appearance
	/// </summary>
	public float LotteryStandartCurrencyProbability = 30f;

	/// <summary>
	/// Costs of retry
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Lottery, "LOTTERY_RETRY_VALUE_", Option.MinIndex, 0,
		Option.MaxIndex, 99, Option.DefaultValue, 100, Option.Offset, 1), ]
	public List<int> LotteryRetryCosts = new List<int>(new int[]{
		2, 5, 8, 11, 14, 17, 20, 23, 26, 29
	});
	
	/// <summary>
	/// Maximum count of retry tries
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Gameplay, "LOTTERY_MAX_RETRY_TRIES")]
	public int LotteryMaxTry = 0;

	/// <summary>
	/// Values for different card rarity
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Lottery, "LOTTERY_CARD_RARITY_VALUE_", Option.MinIndex, 0,
		Option.MaxIndex, 3, Option.DefaultValue, 100, Option.Offset, 1)]
	public List<int> LotteryCardRarityValues = new List<int>(new int[]{
		10, 30, 90, 270
	});

	/// <summary>
	/// Access to friend list
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Other, "MISC_FRIENDS_ACCESS")]
	public int HasAccessToFriendList = 0;

	/// <summary>
	/// Parameter U for trying to roll lottery card
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "LOTTERY_PARAM_U")]
	public float LotteryParamU = 0.4f;
	#endregion

	#region DeckBuilder
	/// <summary>
	/// Minimal card value for deck building
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "MISC_MIN_CARD_VALUE")]
	public int MinCardValue = 0;

	/// <summary>
	/// Probability change factor for card with value 0 when auto-building deck from 1 to 2
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "MISC_DECK_BUILD_PROBABILITY_FACTOR_SECOND_HAND")]
	public float DeckBuilderProbabilityFactorSecondCard = 0.5f;

	/// <summary>
	/// Tries to build deck
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "MISC_DECK_BUILD_TRIES_COUNT")]
	public int DeckBuildTriesCount = 12;

	/// <summary>
	/// Cards count in the generate deck
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "MISC_CARDS_COUNT_IN_DECK")]
	public int CardsCountInDeck = 25;

	/// <summary>
	/// Max copy of a card in deck
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "MISC_MAX_CARD_COPY_IN_DECK")]
	public int MaxCardsCopyInDeck = 3;

	/// <summary>
	/// Probability of the Fire faction
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "MISC_DECK_BUILD_FIRE_PROBABILITY")]
	public float DeckBuildFireProbability = 0.3f;

	/// <summary>
	/// Probability of the Wood faction
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "MISC_DECK_BUILD_WOOD_PROBABILITY")]
	public float DeckBuildWoodProbability = 0.3f;

	/// <summary>
	/// Probability of the Water faction
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "MISC_DECK_BUILD_WATER_PROBABILITY")]
	public float DeckBuildWaterProbability = 0.3f;

	/// <summary>
	/// Probability of the Ash faction
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "MISC_DECK_BUILD_ASH_PROBABILITY")]
	public float DeckBuildAshProbability = 0.1f;

	/// <summary>
	/// If more than one skill a selected in the skill pool, increase the probability of this faction of each card
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "MISC_DECK_BUILD_PREFFERED_SKILLS_FACTOR")]
	public float DeckBuildPreferredSkillsFactor = 1.7f;

	/// <summary>
	/// If a hero is in preferred skill pool (selected) decrease the probability of all other heroes of the same
	/// faction by this factor
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "MISC_DECK_BUILD_PREFFERED_HEROES_FACTOR")]
	public float DeckBuildPrefferedHeroesFactor = 1.5f;

	/// <summary>
	/// Probability change factor for heroes when building deck
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "MISC_DECK_BUILD_HEROES_PROBABILITY_CHANGE_FACTOR")]
	public float DeckBuildHeroesProbabilityChangeFactor = 0.9f;

	/// <summary>
	/// If a card of a different faction is found in deck, decrease the probability of this faction of each card byy
	/// this factor
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "MISC_DECK_BUILD_OTHER_FRACTION_PROBABILITY_FACTOR")]
	public float DeckBuildOtherFractionProbabilityFactor = 0.4f;

	#endregion

	#region Decks
	/// <summary>
	/// Tagged Other rather than CardAlbum like the deck builder values above, even though it has
	/// its own Decks region.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Other, "MISC_FACTION_CHANGE_COST")]
	public int FactionChangeCost = 2;
	#endregion
	
	#region Other
	/// <summary>
	/// The banner display time and the transition time below are separate keys, so how long a
	/// banner stays and how long it takes to change can be tuned apart.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Other, "MISC_BANNER_DISPLAY_TIME")]
	public float CityBannerDisplayTime = 5f;

	[CardBalanceField(PelroVo.FieldType.Other, "MISC_BANNER_TRANSITION_TIME")]
	public float CityBannerTransitionTime = 0.5f;

	/// <summary>
	/// Kept as an int flag rather than a bool; only 0 and 1 are described, so other values have no
	/// stated meaning here.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Other, "MISC_BAD_WORDS_FILTER")]
	public int BadWordsFilter = 1;	// 0 - off, 1 - on

	/// <summary>
	/// General fallback timeout. The connect, login, multiplayer and dialog timeouts that follow
	/// each have their own key, and all of them except connect share this default of 10.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Other, "TIMEOUT_VALUE_DEFAULT")]
	public float TimeoutValueDefault = 10f;

	/// <summary>
	/// Set far above every other timeout, 9999 against 10, so a connect attempt is given much more
	/// room than a login or multiplayer request by default.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Other, "TIMEOUT_VALUE_CONNECT")]
	public float TimeoutValueConnect = 9999f;

	[CardBalanceField(PelroVo.FieldType.Other, "TIMEOUT_VALUE_LOGIN")]
	public float TimeoutValueLogin = 10f;

	[CardBalanceField(PelroVo.FieldType.Other, "TIMEOUT_VALUE_MULTIPLAYER")]
	public float TimeoutValueMultiplayer = 10f;

	[CardBalanceField(PelroVo.FieldType.Other, "TIMEOUT_VALUE_SHOW_DIALOG")]
	public float TimeoutValueShowDialog = 10f;
	
	/// <summary>
	/// Retry time defaults to 6, shorter than the 10 used by the default, login, multiplayer and
	/// dialog timeouts.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Other, "TIMEOUT_RETRY_TIME")]
	public float TimeoutValueRetryTime = 6f;
	
	/// <summary>
	/// Join and roll times are tagged Other, while the round and flip-coin times below are tagged
	/// Gameplay.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Other, "JOIN_TIME")]
	public float JoinTime = 10f;
	
	[CardBalanceField(PelroVo.FieldType.Other, "ROLL_TIME")]
	public float RollTime = 15f;
	
	/// <summary>
	/// Round time limit; AdditionalRoundTime is its own key, so the base and the extra amount can
	/// be tuned separately (30 and 10 by default).
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Gameplay, "MISC_MAX_ROUND_TIME")]
	public float MaxRoundTime = 30f;
	
	[CardBalanceField(PelroVo.FieldType.Gameplay, "MISC_ADDITIONAL_ROUND_TIME")]
	public float AdditionalRoundTime = 10f;

	/// <summary>
	/// Default bonus of 1 per hero; HpInMultiplier below is a separate key with a default of 50.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Gameplay, "MISC_HP_INCREASE_PER_HERO_IN_DECK")]
	public int HpBonusPerHeroInDeck = 1;


	[CardBalanceField(PelroVo.FieldType.Gameplay, "MISC_MULTIPLIER_HP")]
	public int HpInMultiplier = 50;

	/// <summary>
	/// Flip-coin time and its additional time follow the same base-plus-extra pairing as the round
	/// times: base 30, extra 5.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Gameplay, "MISC_FLIPCOIN_TIME")]
	public float FlipcoinTime = 30f;

	[CardBalanceField(PelroVo.FieldType.Gameplay, "MISC_FLIPCOIN_ADDITIONAL_TIME")]
	public float FlipcoinAdditionalTime = 5f;

	/// <summary>
	/// Three combo damage tiers defaulting to 10, 20 and 50; each has its own key, so they can be
	/// retuned independently, and nothing here forces them to increase.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Gameplay, "MISC_COMBO_DAMAGE_1")]
	public int ComboDamage1 = 10;

	[CardBalanceField(PelroVo.FieldType.Gameplay, "MISC_COMBO_DAMAGE_2")]
	public int ComboDamage2 = 20;

	[CardBalanceField(PelroVo.FieldType.Gameplay, "MISC_COMBO_DAMAGE_3")]
	public int ComboDamage3 = 50;
	#endregion

	#region Chat

	/// <summary>
	/// Probability that we choose rare instead of base text in chat
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Gameplay, "MISC_CHAT_RARE_TEXT_PROBABILITY")]
	public float RareChatTextProbability = 0.1f;

	#endregion
	

	#region Unique Faction Rewards

	/// <summary>
	/// Each card value in the faction of the level faction required for the mission
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "MISC_CARD_ELEMENT_VALUE")]
	public int CardElementValue = 6;

	/// <summary>
	/// Each card value of ash faction required for the mission
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "MISC_CARD_ASH_VALUE")]
	public int CardAshValue = 3;

	/// <summary>
	/// Bonus if fusion for the right faction
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "MISC_BONUS_FOR_FUSE_RIGHT_FACTION")]
	public int BonusForFuseRightFaction = 2;

	/// <summary>
	/// Bonus for a card that belongs to the main faction of a player
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "MISC_BONUS_FOR_PLAYER_FACTION")]
	public int BonusForPlayerFaction = 2;
	#endregion

	#region FUF
	// TRIALS:::

	/// <summary>
	/// Amount of missions in the trialst list
	/// </summary>
	public int FUFMissionCount = 4;

	/// <summary>
	/// Missions for the tutorial
	/// </summary>
	public List<FUF_Data> FUF_Missions = new List<FUF_Data>();

	/// <summary>
	/// Card album id of the base deck for a mission part 1, mission 1 (Warriors)
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_INIT_WARRIORS_DECK_ID")]
	public int FUF_InitWarriorsDeckID = 52;

	/// <summary>
	/// Card album id of the base collection for a mission part 1, mission 1 (Warriors)
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_INIT_WARRIORS_COLLECTION_ID")]
	public int FUF_InitWarriorsCollectionID = 53;

	/// <summary>
	/// Card album id of the base deck for a mission part 1, mission 3 (Rogues)
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_INIT_ROGUES_DECK_ID")]
	public int FUF_InitRoguesDeckID = 54;

	/// <summary>
	/// Card album id of the base collection for a mission part 1, mission 3 (Rogues)
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_INIT_ROGUES_COLLECTION_ID")]
	public int FUF_InitRoguesCollectionID = 55;

	/// <summary>
	/// Card album id of the base deck for the Enchanters
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_INIT_ENCHANTERS_DECK_ID")]
	public int FUF_InitEnchantersDeckID = 56;

	/// <summary>
	/// Card album id of the base collection for the Enchanters
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_INIT_ENCHANTERS_COLLECTION_ID")]
	public int FUF_InitEnchantersCollectionID = 57;

	/// <summary>
	/// Maximum value of a card that is considered cheap when starting mission one o four
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MAX_CHEAP_CARD_VALUE")]
	public int FUF_MaxCheapCardValue = 6;

	/// <summary>
	/// How many times should a card be shown in FUF mission for it to get enabled button "Show All"
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_SHOWN_CARDS_COUNT_TO_ENABLED_SHOW_ALL")]
	public int FUF_ShownCardsCountToEnableShowAll = 1;

	/// <summary>
	/// In FUF FIRST mission, that teaches about CARD MIMIC and CARD LEAP, when to give first text (message to check the opponent;s deck)
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_1_TIME_TO_FIRST_TEXT")]
	public float FUF_Mission1_TimeToFirstText = 3f;

	/// <summary>
	/// In FUF FIRST mission, that teaches about CARD MIMIC and CARD LEAP, when to give second text (opponent has played Leap to 6)
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_1_TIME_TO_SECOND_TEXT")]
	public float FUF_Mission1_TimeToSecondText = 15f;

	/// <summary>
	/// In FUF FIRST mission, that teaches about CARD MIMIC and CARD LEAP, when to give last text (ending time out, to notify about end turn)
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_1_TIME_TO_END_TURN_TEXT")]
	public float FUF_Mission1_TimeToEndTurnText = 3f;


	/// <summary>
	/// Every FUF card id field carries Option.Delta -1, while the exp, nick, avatar, award and HP
	/// fields don't; keep that option on any new card id field so it is handled like the others.
	/// Card defaults repeat across missions, for example 49 is the player red card in missions 1 to
	/// 4.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_1_PLAYER_RED_CARD", Option.Delta, -1)]
	public int FUF_Mission1_PlayerRedCard = 49;

	/// <summary>
	/// Mission 1 gives both sides a separate red hand card, and both default to 50.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_1_PLAYER_RED_CARD_HAND", Option.Delta, -1)]
	public int FUF_Mission1_PlayerRedCardHand = 50;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_1_PLAYER_BLUE_CARD", Option.Delta, -1)]
	public int FUF_Mission1_PlayerBlueCard = 17;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_1_PLAYER_GREEN_CARD", Option.Delta, -1)]
	public int FUF_Mission1_PlayerGreenCard = 70;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_1_OPPONENT_RED_CARD", Option.Delta, -1)]
	public int FUF_Mission1_OpponentRedCard = 15;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_1_OPPONENT_RED_CARD_HAND", Option.Delta, -1)]
	public int FUF_Mission1_OpponentRedCardHand = 50;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_1_OPPONENT_BLUE_CARD", Option.Delta, -1)]
	public int FUF_Mission1_OpponentBlueCard = 23;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_1_OPPONENT_GREEN_CARD", Option.Delta, -1)]
	public int FUF_Mission1_OpponentGreenCard = 69;

	/// <summary>
	/// Opponent experience grows mission by mission: 60, 130, 230 and 370 by default.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_1_OPPONENT_EXP")]
	public int FUF_Mission1_OpponentExp = 60;


	/// <summary>
	/// Nick and avatar ids are plain ids without the Delta option used on card ids.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_1_OPPONENT_NICK_ID")]
	public int FUF_Mission1_OpponentNickID = 11;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_1_OPPONENT_AVATAR_ID")]
	public int FUF_Mission1_OpponentAvatarID = 6;


	/// <summary>
	/// All four missions default to award id 1.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_1_AWARD_ID")]
	public int FUF_Mission1_AwardID = 1;

	/// <summary>
	/// Mission 1 starts the player at 4 HP against the opponent's 12; mission 2 narrows this to 8
	/// against 10, and missions 3 and 4 are even at 25 each.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_1_PLAYER_HP")]
	public int FUF_Mission1_PlayerHP = 4;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_1_OPPONENT_HP")]
	public int FUF_Mission1_OpponentHP = 12;


	/// <summary>
	/// In FUF SECOND mission, that teaches about CARD DAMAGE, when to give first text (message to check the opponent;s deck)
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_2_TIME_TO_TEXT")]
	public float FUF_Mission2_TimeToText = 2f;


	/// <summary>
	/// Mission 2 adds damage cards on both sides, both defaulting to 16, and reuses 49, 17, 15 and
	/// 23 from mission 1 for the plain colour cards.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_2_PLAYER_RED_CARD", Option.Delta, -1)]
	public int FUF_Mission2_PlayerRedCard = 49;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_2_PLAYER_BLUE_CARD", Option.Delta, -1)]
	public int FUF_Mission2_PlayerBlueCard = 17;

	/// <summary>
	/// The player's blue hand card in mission 2 is 73, which mission 3 uses as its main blue card.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_2_PLAYER_BLUE_CARD_HAND", Option.Delta, -1)]
	public int FUF_Mission2_PlayerBlueCardHand = 73;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_2_PLAYER_GREEN_CARD", Option.Delta, -1)]
	public int FUF_Mission2_PlayerGreenCard = 44;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_2_PLAYER_DAMAGE_CARD", Option.Delta, -1)]
	public int FUF_Mission2_PlayerDamageCard = 16;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_2_OPPONENT_RED_CARD", Option.Delta, -1)]
	public int FUF_Mission2_OpponentRedCard = 15;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_2_OPPONENT_BLUE_CARD", Option.Delta, -1)]
	public int FUF_Mission2_OpponentBlueCard = 23;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_2_OPPONENT_GREEN_CARD", Option.Delta, -1)]
	public int FUF_Mission2_OpponentGreenCard = 44;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_2_OPPONENT_DAMAGE_CARD", Option.Delta, -1)]
	public int FUF_Mission2_OpponentDamageCard = 16;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_2_OPPONENT_EXP")]
	public int FUF_Mission2_OpponentExp = 130;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_2_OPPONENT_NICK_ID")]
	public int FUF_Mission2_OpponentNickID = 23;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_2_OPPONENT_AVATAR_ID")]
	public int FUF_Mission2_OpponentAvatarID = 11;


	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_2_AWARD_ID")]
	public int FUF_Mission2_AwardID = 1;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_2_PLAYER_HP")]
	public int FUF_Mission2_PlayerHP = 8;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_2_OPPONENT_HP")]
	public int FUF_Mission2_OpponentHP = 10;


	/// <summary>
	/// In FUF THIRD mission, that teaches about CARD BLADE, when to give first text (message to check the opponent;s deck)
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_3_TIME_TO_TEXT")]
	public float FUF_Mission3_TimeToText = 2f;


	/// <summary>
	/// Mission 3 card keys are spelled FUF_MISSION3_ with no underscore before the digit, while its
	/// time, exp, nick, avatar, award and HP keys use FUF_MISSION_3_. These are different strings,
	/// so copy the spelling of the neighbouring field when adding or renaming a key.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION3_PLAYER_RED_CARD", Option.Delta, -1)]
	public int FUF_Mission3_PlayerRedCard = 49;

	/// <summary>
	/// Mission 3 gives the player a second card of each colour. Its blue pair is swapped relative
	/// to mission 2: 73 first, then 17.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION3_PLAYER_RED_CARD_2", Option.Delta, -1)]
	public int FUF_Mission3_PlayerRedCard2 = 50;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION3_PLAYER_BLUE_CARD", Option.Delta, -1)]
	public int FUF_Mission3_PlayerBlueCard = 73;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION3_PLAYER_BLUE_CARD_2", Option.Delta, -1)]
	public int FUF_Mission3_PlayerBlueCard2 = 17;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION3_PLAYER_GREEN_CARD", Option.Delta, -1)]
	public int FUF_Mission3_PlayerGreenCard = 74;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION3_PLAYER_GREEN_CARD_2", Option.Delta, -1)]
	public int FUF_Mission3_PlayerGreenCard2 = 44;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION3_PLAYER_DAMAGE_CARD", Option.Delta, -1)]
	public int FUF_Mission3_PlayerDamageCard = 16;

	/// <summary>
	/// Skill cards (switch, leap, mimic, crush) join mission 3; 13 is the blue switch card for both
	/// the player and the opponent.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION3_PLAYER_BLUE_SWITCH_CARD", Option.Delta, -1)]
	public int FUF_Mission3_PlayerBlueSwitchCard = 13;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION3_PLAYER_GREEN_LEAP_CARD", Option.Delta, -1)]
	public int FUF_Mission3_PlayerGreenLeapCard = 25;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION3_PLAYER_GREEN_LEAP_CARD_2", Option.Delta, -1)]
	public int FUF_Mission3_PlayerGreenLeapCard2 = 6;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION3_PLAYER_BLUE_MIMIC_COLOR_CARD", Option.Delta, -1)]
	public int FUF_Mission3_PlayerBlueMimicCard = 8;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION3_PLAYER_RED_CRUSH_CARD", Option.Delta, -1)]
	public int FUF_Mission3_PlayerRedCrushCard = 2;


	/// <summary>
	/// The opponent's red and green change from mission 2's 15 and 44 to 71 and 75, while blue
	/// stays 23.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION3_OPPONENT_RED_CARD", Option.Delta, -1)]
	public int FUF_Mission3_OpponentRedCard = 71;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION3_OPPONENT_BLUE_CARD", Option.Delta, -1)]
	public int FUF_Mission3_OpponentBlueCard = 23;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION3_OPPONENT_GREEN_CARD", Option.Delta, -1)]
	public int FUF_Mission3_OpponentGreenCard = 75;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION3_OPPONENT_BLUE_SWITCH_CARD", Option.Delta, -1)]
	public int FUF_Mission3_OpponentBlueSwitchCard = 13;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION3_OPPONENT_GREEN_LEAP_CARD", Option.Delta, -1)]
	public int FUF_Mission3_OpponentGreenLeapCard = 72;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION3_OPPONENT_GREEN_DAMAGE_CARD", Option.Delta, -1)]
	public int FUF_Mission3_OpponentGreenDamageCard = 5;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_3_OPPONENT_EXP")]
	public int FUF_Mission3_OpponentExp = 230;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_3_OPPONENT_NICK_ID")]
	public int FUF_Mission3_OpponentNickID = 39;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_3_OPPONENT_AVATAR_ID")]
	public int FUF_Mission3_OpponentAvatarID = 11;


	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_3_AWARD_ID")]
	public int FUF_Mission3_AwardID = 1;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_3_PLAYER_HP")]
	public int FUF_Mission3_PlayerHP = 25;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_3_OPPONENT_HP")]
	public int FUF_Mission3_OpponentHP = 25;

	


	/// <summary>
	/// Mission 4 has no time-to-text value, unlike missions 1 to 3. Its cards are named by effect,
	/// and each plain colour has a matching _STACK entry.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_PLAYER_RED_REVEAL", Option.Delta, -1)]
	public int FUF_Mission4_PlayerRedReveal = 46;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_PLAYER_BLUE_DISABLE", Option.Delta, -1)]
	public int FUF_Mission4_PlayerBlueDisable = 32;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_PLAYER_BLUE_MIMIC_COLOR", Option.Delta, -1)]
	public int FUF_Mission4_PlayerBlueMimicColor = 8;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_PLAYER_GREEN_MIRROR", Option.Delta, -1)]
	public int FUF_Mission4_PlayerGreenMirror = 47;

	/// <summary>
	/// Leap card 6, crush card 2 and mimic card 8 repeat from mission 3's player set.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_PLAYER_GREEN_LEAP", Option.Delta, -1)]
	public int FUF_Mission4_PlayerGreenLeap = 6;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_PLAYER_GREEN_LEAP_STACK", Option.Delta, -1)]
	public int FUF_Mission4_PlayerGreenLeapStack = 25;
	
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_PLAYER_RED_CRUSH", Option.Delta, -1)]
	public int FUF_Mission4_PlayerRedCrush = 2;


	/// <summary>
	/// The plain colour cards reuse mission 3's player pairs: red 49 with 50, green 74 with 44, and
	/// blue 17 with 73.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_PLAYER_RED", Option.Delta, -1)]
	public int FUF_Mission4_PlayerRed = 49;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_PLAYER_RED_STACK", Option.Delta, -1)]
	public int FUF_Mission4_PlayerRedStack = 50;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_PLAYER_GREEN", Option.Delta, -1)]
	public int FUF_Mission4_PlayerGreen = 74;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_PLAYER_GREEN_STACK", Option.Delta, -1)]
	public int FUF_Mission4_PlayerGreenStack = 44;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_PLAYER_BLUE", Option.Delta, -1)]
	public int FUF_Mission4_PlayerBlue = 17;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_PLAYER_BLUE_STACK", Option.Delta, -1)]
	public int FUF_Mission4_PlayerBlueStack = 73;


	/// <summary>
	/// Opponent hero card; mission 4 is the only mission here that sets one.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_OPPONENT_HERO", Option.Delta, -1)]
	public int FUF_Mission4_OpponentHero = 45;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_OPPONENT_GREEN_DISQUISE", Option.Delta, -1)]
	public int FUF_Mission4_OpponentGreenDisquise = 33;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_OPPONENT_BLUE_REPLACE", Option.Delta, -1)]
	public int FUF_Mission4_OpponentBlueReplace = 10;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_OPPONENT_RED_SABOTAGE", Option.Delta, -1)]
	public int FUF_Mission4_OpponentRedSabotage = 48;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_OPPONENT_GREEN_LEAP", Option.Delta, -1)]
	public int FUF_Mission4_OpponentGreenLeap = 6;


	/// <summary>
	/// The plain opponent cards keep red 15 and blue 23 from missions 1 and 2, and green 75 from
	/// mission 3.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_OPPONENT_RED", Option.Delta, -1)]
	public int FUF_Mission4_OpponentRed = 15;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_OPPONENT_GREEN", Option.Delta, -1)]
	public int FUF_Mission4_OpponentGreen = 75;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_OPPONENT_BLUE", Option.Delta, -1)]
	public int FUF_Mission4_OpponentBlue = 23;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_OPPONENT_EXP")]
	public int FUF_Mission4_OpponentExp = 370;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_OPPONENT_NICK_ID")]
	public int FUF_Mission4_OpponentNickID = 67;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_OPPONENT_AVATAR_ID")]
	public int FUF_Mission4_OpponentAvatarID = 8;

	
	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_AWARD_ID")]
	public int FUF_Mission4_AwardID = 1;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_PLAYER_HP")]
	public int FUF_Mission4_PlayerHP = 25;

	[CardBalanceField(PelroVo.FieldType.FUF, "FUF_MISSION_4_OPPONENT_HP")]
	public int FUF_Mission4_OpponentHP = 25;
	#endregion
	

	#region Card crafing
	/// <summary>
	/// Decrafting cost tagged with the FUF category although it belongs to crafting; this base
	/// value of 10 is separate from the per-skill costs below.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "CRAFTING_DIAM_DECRAFTING_COST")]
	public int DefusionCost = 10;
	
	/// <summary>
	/// Per-skill decrafting costs rise by 200 for each skill: 200, 400 and 600.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.FUF, "CRAFTING_DIAM_DECRAFTING_COST_ONE_SKILL")]
	public int DefusionCostOneSkill = 200;
	
	[CardBalanceField(PelroVo.FieldType.FUF, "CRAFTING_DIAM_DECRAFTING_COST_TWO_SKILLS")]
	public int DefusionCostTwoSkill = 400;
	
	[CardBalanceField(PelroVo.FieldType.FUF, "CRAFTING_DIAM_DECRAFTING_COST_THRESS_SKILLS")]
	public int DefusionCostThreeSkill = 600;

	/// <summary>
	/// Gold cost to craft cards of certain fusion level
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Fusion, "CRAFTING_GOLD_CRAFTING_COST_LEVEL_", Option.MinIndex, 0,
		Option.MaxIndex, 39, Option.DefaultValue, 3000, Option.Offset, 1)]
	public List<int> FusionCost;

	/// <summary>
	/// Time required to craft cards of certain fusion level
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Fusion, "CRAFTING_TIME_CRAFTING_LEVEL_", Option.MinIndex, 0,
		Option.MaxIndex, 39, Option.DefaultValue, 100f, Option.Offset, 1)]
	public List<float> FusionTime = new List<float>(new float[]{
		30f, 60f, 90f, 120f, 300f, 900f, 1800f, 2700f, 3600f,
		7200f, 14400f, 18000f, 21600f, 25200f, 28800f, 32400f,
		36000f, 39600f, 43200f, 46800f, 50400f, 54000f, 57600f,
		86400f /*day 1*/, 172800f, 259200f, 345600f, 432000f, 518400f, 604800f /*day 7*/, /*day 8*/ 691200f, 
		777600f, 864000f, 950400f, 1036800f, 1123200f, 1209600f, 2419200f, 2419200f, 2419200f
	});

	/// <summary>
	/// How many cards of lower or equal level are required to craft a card of a certain level
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Fusion, "CRAFTING_CARDS_CRAFTING_LEVEL_", Option.MinIndex, 0,
		Option.MaxIndex, 39, Option.DefaultValue, 1, Option.Offset, 1)]
	public List<int> FusionRequiredCards = new List<int>(new int[]{

		3, /*lvl2*/3, 3, 3, 3, /*lvl6*/3, 3, 3, 3, 3, /*lvl11*/3, 3, 3, 3, 3, /*lvl16*/3, 3, 3, /*lvl19*/4, 4,
		4, 4, 4, 4, 4, 4, 4, 4, /*lvl29*/5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5
	});

	/// <summary>
	/// Banned skill combinations that result in reward gathering
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Fusion, "MISC_BANNED_SKILL_COMBINATIONS")]
	public int FusionBannedSkillsCombinations = 76;

	/// <summary>
	/// Appearance factor that determines a probability that two skills combination that is banned will the gather reward
	/// instead
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Fusion, "MISC_BANNED_SKILL_COMBINATIONS_REWARD")]
	public int FusionBannedSkillsReward = 146;

	/// <summary>
	/// Speedup cost for a reducing crafting time by a second
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "CURRENCY_DIAM_SKIP_SECOND")]
	public int FusionSpeedupCostSecond = 1;

	/// <summary>
	/// Speedup cost for a reducing crafting time by a minute
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "CURRENCY_DIAM_SKIP_MINUTE")]
	public int FusionSpeedupCostMinute = 1;

	/// <summary>
	/// Speedup cost for a reducing crafting time by an hour
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "CURRENCY_DIAM_SKIP_HOUR")]
	public int FusionSpeedupCostHour = 20;

	/// <summary>
	/// Speedup cost for a reducing crafting time by a day
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "CURRENCY_DIAM_SKIP_DAY")]
	public int FusionSpeedupCostDay = 260;

	/// <summary>
	/// Speedup cost for a reducing crafting time by a week
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "CURRENCY_DIAM_SKIP_WEEK")]
	public int FusionSpeedupCostWeek = 1000;

	/// <summary>
	/// Id of the card that will be given as a reward for crafting a Unique hero (a hero no one else has)
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "CRAFTING_UNIQUE_HERO_REWARD_ID")]
	public int CraftingUniqueHeroRewardId = 64;
	#endregion


	#region VideoAds
	/// <summary>
	/// Diamonds for a video ad, default 2, under the Other category with the ad and limited gold
	/// values that follow.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Other, "CURRENCY_DIAM_VIDEO_AD")]
	public int ShopVideoAdDiamonds = 2;

	/// <summary>
	/// AdCurrencyStore, AdDailyGoldLimit and AdLotteryReroll are all ints defaulting to 1.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Other, "AD_CURRENCY_STORE")]
	public int AdCurrencyStore = 1;

	[CardBalanceField(PelroVo.FieldType.Other, "AD_DAILY_GOLD_LIMIT")]
	public int AdDailyGoldLimit = 1;

	[CardBalanceField(PelroVo.FieldType.Other, "AD_LOTTERY_REROLL")]
	public int AdLotteryReroll = 1;

	/// <summary>
	/// The limited gold time window is given in hours; the default of 180 hours is 7.5 days.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Other, "LIMITED_GOLD_TIME_HOURS")]
	public int LimitedGoldTimeHours = 180;

	/// <summary>
	/// Two gold caps, X at 15000 and Y at 30000, so by default Y is twice X.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Other, "LIMITED_GOLD_CAP_X")]
	public int LimitedGoldCapX = 15000;

	[CardBalanceField(PelroVo.FieldType.Other, "LIMITED_GOLD_CAP_Y")]
	public int LimitedGoldCapY = 30000;

	#endregion
	
	//FORGE
	[CardBalanceField(PelroVo.FieldType.Forge, "FORGE_VALUE_PAPER")]
	public int ForgeValuePaper = 1;
	/// <summary>
	/// Forge values grow fourfold per facture: paper 1, bronze 4, silver 16, gold 64. GetForgeValue
	/// maps each facture to one of these and gives 0 for heroes.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Forge, "FORGE_VALUE_BRONZE")]
	public int ForgeValueBronze = 4;
	[CardBalanceField(PelroVo.FieldType.Forge, "FORGE_VALUE_SILVER")]
	public int ForgeValueSilver = 16;
	[CardBalanceField(PelroVo.FieldType.Forge, "FORGE_VALUE_GOLD")]
	public int ForgeValueGold = 64;

	/// <summary>
	/// Each price is four times the matching value (4, 16, 64, 256), so the price-to-value ratio is
	/// the same for every facture with the defaults; GetForgePrice reads these fields.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Forge, "FORGE_PRICE_PAPER")]
	public int ForgePricePaper = 4;
	[CardBalanceField(PelroVo.FieldType.Forge, "FORGE_PRICE_BRONZE")]
	public int ForgePriceBronze = 16;
	[CardBalanceField(PelroVo.FieldType.Forge, "FORGE_PRICE_SILVER")]
	public int ForgePriceSilver = 64;
	[CardBalanceField(PelroVo.FieldType.Forge, "FORGE_PRICE_GOLD")]
	public int ForgePriceGold = 256;
	[CardBalanceField(PelroVo.FieldType.Forge, "FORGE_PRICE_HERO")]
	public int ForgePriceHero = 10;

	/// <summary>
	/// Four entries each, matching MinIndex 0 to MaxIndex 3, with DefaultValue 0 and no Offset
	/// option, unlike the lottery and crafting lists that pass Offset 1. These forge lists are
	/// tagged Fusion rather than Forge.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Fusion, "FORGE_GOLD_EXCHANGE_COUNT", Option.MinIndex, 0, Option.MaxIndex, 
		3, Option.DefaultValue, 0)]
	public List<float> ForgeGoldExchangeCount = new List<float>(new float[] {
		1, 80, 160, 320
	});
	/// <summary>
	/// Entry 0 is 1 in both the count and value lists for every facture. The higher entries differ
	/// per facture, and the gold and hero lists hold the same numbers.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Fusion, "FORGE_GOLD_EXCHANGE_VALUE", Option.MinIndex, 0, Option.MaxIndex, 
		3, Option.DefaultValue, 0)]
	public List<float> ForgeGoldExchangeValue = new List<float>(new float[] {
		1, 7000, 10500, 14000
	});

	/// <summary>
	/// Silver counts double from 20 to 80, and its values run 3250, 4875 and 6500, each step adding
	/// 1625.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Fusion, "FORGE_SILVER_EXCHANGE_COUNT", Option.MinIndex, 0, Option.MaxIndex, 
		3, Option.DefaultValue, 0)]
	public List<float> ForgeSilverExchangeCount = new List<float>(new float[] {
		1, 20, 40, 80
	});

	[CardBalanceField(PelroVo.FieldType.Fusion, "FORGE_SILVER_EXCHANGE_VALUE", Option.MinIndex, 0, Option.MaxIndex, 
		3, Option.DefaultValue, 0)]
	public List<float> ForgeSilverExchangeValue = new List<float>(new float[] {
		1, 3250, 4875, 6500
	});

	/// <summary>
	/// Bronze counts double as well: 5, 10, 20.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Fusion, "FORGE_BRONZE_EXCHANGE_COUNT", Option.MinIndex, 0, Option.MaxIndex, 
		3, Option.DefaultValue, 0)]
	public List<float> ForgeBronzeExchangeCount = new List<float>(new float[] {
		1, 5, 10, 20
	});

	/// <summary>
	/// Bronze values 438, 656 and 1600 don't follow the even step seen in the silver, gold and
	/// paper lists, so each entry has to be set on its own rather than derived from its neighbours.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Fusion, "FORGE_BRONZE_EXCHANGE_VALUE", 
		Option.MinIndex, 0, Option.MaxIndex, 
		3, Option.DefaultValue, 0)]
	public List<float> ForgeBronzeExchangeValue = new List<float>(new float[] {
		1, 438, 656, 1600
	});

	/// <summary>
	/// Paper values step by 125 (250, 375, 500) while its counts double (2, 4, 8).
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Fusion, "FORGE_PAPER_EXCHANGE_COUNT", Option.MinIndex, 0, Option.MaxIndex, 
		3, Option.DefaultValue, 0)]
	public List<float> ForgePaperExchangeCount = new List<float>(new float[] {
		1, 2, 4, 8
	});

	[CardBalanceField(PelroVo.FieldType.Fusion, "FORGE_PAPER_EXCHANGE_VALUE", Option.MinIndex, 0, Option.MaxIndex, 
		3, Option.DefaultValue, 0)]
	public List<float> ForgePaperExchangeValue = new List<float>(new float[] {
		1, 250, 375, 500
	});

	/// <summary>
	/// The hero exchange lists start equal to the gold ones (80/160/320 and 7000/10500/14000) but
	/// have their own keys, so they can diverge.
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.Fusion, "FORGE_HERO_EXCHANGE_COUNT", Option.MinIndex, 0, Option.MaxIndex, 
		3, Option.DefaultValue, 0)]
	public List<float> ForgeHeroExchangeCount = new List<float>(new float[] {
		1, 80, 160, 320
	});

	[CardBalanceField(PelroVo.FieldType.Fusion, "FORGE_HERO_EXCHANGE_VALUE", Option.MinIndex, 0, Option.MaxIndex, 
		3, Option.DefaultValue, 0)]
	public List<float> ForgeHeroExchangeValue = new List<float>(new float[] {
		1, 7000, 10500, 14000
	});


	#region Hero clones
	/// <summary>
	/// Bits to mark clones of a hero
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "BITS_FOR_HERO_CLONES")]
	public int BitsForHeroClones = 8;

	/// <summary>
	/// Maximum clones for a hero
	/// </summary>
	[CardBalanceField(PelroVo.FieldType.CardAlbum, "MAX_HERO_CLONES")]
	public int MaxHeroClones = 10;

	#endregion

	#region GOLD DOUBLER

	/// <summary>
	/// Start and step times are each kept as an H and M field pair (24 and 5, then 1 and 5); none
	/// of the gold doubler values carry a CardBalanceField attribute.
	/// </summary>
	public int GoldDoublerStartTimeH = 24;
	public int GoldDoublerStartTimeM = 5;

	public int GoldDoublerStepTimeH = 1;
	public int GoldDoublerStepTimeM = 5;

	/// <summary>
	/// Refresh cost 20 and notification time 60 are plain ints with no unit given here.
	/// </summary>
	public int GoldDoublerRefreshCost = 20;
	public int GoldDoublerTimeToNotification = 60;

	/// <summary>
	/// Purchase product identifier strings for the gold doubler, plus an unlimited variant and a
	/// promo variant of it. Having no balance key, they change only by editing these initializers
	/// or by assignment from other code.
	/// </summary>
	public string GoldDoublerInAppID = "com.oblenex.elementsfree.goldboost";
	public string GoldDoublerUnlimitedInAppID = "com.oblenex.elementsfree.goldboost.permanent";

	public string GoldDoublerUnlimitedInAppIDPromo = "com.oblenex.elementsfree.goldboost.offer";
	/// <summary>
	/// Defaults to 64, the same id as CraftingUniqueHeroRewardId.
	/// </summary>
	public int GoldDoublerSubstituteRewardID = 64;

	#endregion

	#region New Player Tutorial ruleset
	/// <summary>
	/// Starting balances for a new player: 100 gold and 5 diamonds by default.
	/// </summary>
	public int InitialGoldAmount = 100;
	public int InitialDiamondAmount = 5;
	#endregion

	#region Rewards
	/// <summary>
	/// Ranked experience exceeds casual: a win gives 200 against 150, a loss 100 against 10.
	/// </summary>
	public int EXPERIENCE_MULTIPLAYER_RANKED_WIN = 200;
	public int EXPERIENCE_MULTIPLAYER_RANKED_LOSE = 100;

	public int EXPERIENCE_MULTIPLAYER_CASUAL_WIN = 150;
	public int EXPERIENCE_MULTIPLAYER_CASUAL_LOSE = 10;

	/// <summary>
	/// No initializer, so friend match experience is 0 for both win and loss until assigned; the
	/// same holds for campaign grind win, campaign lose and surrender experience below.
	/// </summary>
	public int EXPERIENCE_MULTIPLAYER_FRIEND_WIN;
	public int EXPERIENCE_MULTIPLAYER_FRIEND_LOSE;

	/// <summary>
	/// Campaign win experience keeps the base and the star amounts apart: base 100, and 10, 50 or
	/// 200 for one, two or three stars.
	/// </summary>
	public int EXPERIENCE_CAMPAIGN_WIN_BASE = 100;
	public int EXPERIENCE_CAMPAIGN_WIN_ONE_STAR = 10;
	public int EXPERIENCE_CAMPAIGN_WIN_TWO_STARS = 50;
	public int EXPERIENCE_CAMPAIGN_WIN_THREE_STARS = 200;
	
	public int EXPERIENCE_CAMPAIGN_GRIND_WIN;
	public int EXPERIENCE_CAMPAIGN_LOSE;
	
	public int EXP_PVP_SURRENDER;
	
	/// <summary>
	/// These boost lists start empty and hold entries only once something adds them. The health and
	/// streak boosts are each split into a ranked and a casual list.
	/// </summary>
	public List<int> rankingExpBoost = new List<int>();
	public List<HpLeftExpBoost> healthExpBoostRanking = new List<HpLeftExpBoost>();
	public List<HpLeftExpBoost> healthExpBoostCasual = new List<HpLeftExpBoost>();
	public List<StreakExpBoost> streakExpBoostRanking = new List<StreakExpBoost>();
	public List<StreakExpBoost> streakExpBoostCasual = new List<StreakExpBoost>();
	/// <summary>
	/// Defaults to 10 games.
	/// </summary>
	public int RankingOpenerNumGamesToWin = 10;
	
	/// <summary>
	/// Gold follows the experience layout: ranked win 1000 and lose 50, casual win 500 and lose 50.
	/// </summary>
	public int GOLD_MULTIPLAYER_RANKED_WIN = 1000;
	public int GOLD_MULTIPLAYER_RANKED_LOSE = 50;

	public int GOLD_MULTIPLAYER_CASUAL_WIN = 500;
	public int GOLD_MULTIPLAYER_CASUAL_LOSE = 50;

	/// <summary>
	/// Surrender and friend match gold have no initializer and stay 0 until assigned.
	/// </summary>
	public int CURRENCY_GOLD_REWARD_PVP_SURRENDER;
	public int GOLD_MULTIPLAYER_FRIEND_WIN;
	public int GOLD_MULTIPLAYER_FRIEND_LOSE;

	/// <summary>
	/// Campaign gold splits into a base of 500 and star amounts of 100, 150 and 250.
	/// </summary>
	public int GOLD_CAMPAIGN_WIN_BASE = 500;
	public int GOLD_CAMPAIGN_WIN_ONE_STAR = 100;
	public int GOLD_CAMPAIGN_WIN_TWO_STARS = 150;
	public int GOLD_CAMPAIGN_WIN_THREE_STARS = 250;

	/// <summary>
	/// A grind win gives 150 gold, less than the 500 campaign base.
	/// </summary>
	public int GOLD_CAMPAIGN_GRIND_WIN = 150;
	
	public int GOLD_CAMPAIGN_LOSE = 50;
	

	// VASSALAGE 
	public int VassalBarLengthInLevels = 5;		// How many levels are required to fill a bar ( and refresh rewards :) )
	/// <summary>
	/// With a bar of 5 levels and a cap of 20, the cap is reached after 4 full bars.
	/// </summary>
	public int MaxVassalExpLevel = 20;			// Maximum reachable level
	public int VassalFullBarGoldRewardId = -1;	// Id of the Gold amount gifted when the Bar is full
	public int VassalFullBarDiamondsRewardId = -1;		// Id of the diamonds gifted when the Bar is full
	public int VassalRegisterRewardId = -1;				// Id of the diamonds gifted when registering the vassalage

	// NOTIFICATIONS
	public int DailyQuestLocalNotifOffsetS = 2 * 60 * 60; // 2h 

	#endregion

	/// <summary>
	/// Looks up the forge value by the card's facture: Paper 1, Bronze 4, Silver 16, Gold 64 with
	/// the defaults. Hero and any other facture fall to the default branch and give 0. A null card
	/// throws NullReferenceException when Facture is read.
	/// </summary>
	public int GetForgeValue( CardData card )
	{
		switch( card.Facture )
		{
			case CardFacture.Paper:
				return ForgeValuePaper;
			case CardFacture.Bronze:
				return ForgeValueBronze;
			case CardFacture.Silver:
				return ForgeValueSilver;
			case CardFacture.Gold:
				return ForgeValueGold;
			default:
				return 0;
		}
	}
	
	/// <summary>
	/// Same mapping as GetForgeValue but for prices, with one extra case: a hero card returns its
	/// own ForgePrice property instead of a shared field. Any other facture gives 0.
	/// </summary>
	public int GetForgePrice( CardData card )
	{
		switch( card.Facture )
		{
			case CardFacture.Paper:
				return ForgePricePaper;
			case CardFacture.Bronze:
				return ForgePriceBronze;
			case CardFacture.Silver:
				return ForgePriceSilver;
			case CardFacture.Gold:
				return ForgePriceGold;
			case CardFacture.Hero:
				return card.ForgePrice;
			default:
				return 0;
		}
	}
	

	/// <summary>
	/// Evaluates the facture's exchange function at the given bar count and rounds up, so a result
	/// of 437.2 becomes 438. For a facture with no case, the inner overload returns null and
	/// calling GetValue on it throws.
	/// </summary>
	public int GetForgeExchange( CardFacture facture, int bars ) 
	{
		return Mathf.CeilToInt( GetForgeExchange( facture ).GetValue( bars ) );
	}
	
	/// <summary>
	/// Returns one of the MathFunction fields declared at the end of the class, or null for an
	/// unmatched facture. The field is handed back as is, so it is null until it has been assigned.
	/// </summary>
	public MathFunction GetForgeExchange( CardFacture facture )
	{
		switch( facture )
		{
			case CardFacture.Gold:
				return ForgeGoldExchange;
			case CardFacture.Silver:
				return ForgeSilverExchange;
			case CardFacture.Bronze:
				return ForgeBronzeExchange;
			case CardFacture.Paper:
				return ForgePaperExchange;
			case CardFacture.Hero:
				return ForgeHeroExchange;
			default:
				return null;
		}
	}


	/// <summary>
	/// Number of distinct values that BitsForHeroClones bits can hold: 2^8 = 256 with the default,
	/// well above MaxHeroClones of 10. Mathf.Pow works in float, and the result is cast back to
	/// int.
	/// </summary>
	public int MaxSupportedHeroClones
	{
		get
		{
			return (int)Mathf.Pow( 2f, BitsForHeroClones );
		}
	}

	/// <summary>
	/// Shift that places the clone bits at the top of an int's 31 non-sign bits: with 8 bits the
	/// shift is 23, so a clone value fills bits 23 to 30 and the sign bit 31 stays clear.
	/// </summary>
	public int HeroCloneBinaryShift
	{
		get
		{
			return 31 - BitsForHeroClones;
		}
	}
	

	/// <summary>
	/// Asks CardMenuHelper whether the menu for the given skill count is open. Counts 2 and 3 each
	/// have their own menu name, while 1 and every other count, including 0 or 4, check
	/// CardFusionMenu.
	/// </summary>
	public bool IsFusionAvailable( int skillsCount )
	{
		switch( skillsCount )
		{
			case 1:
				return CardMenuHelper.HasAccessToMenu( "CardFusionMenu" );
			case 2:
				return CardMenuHelper.HasAccessToMenu( "FusionLevel2" );
			case 3:
				return CardMenuHelper.HasAccessToMenu( "FusionLevel3" );
			default:
				return CardMenuHelper.HasAccessToMenu( "CardFusionMenu" );
		}
	}

	/// <summary>
	/// returns level at which player can assemble new combination
	/// </summary>
	/// <param name="skillCount"></param>
	/// <returns></returns>
	public int GetMinLevelForFusion( int skillCount )
	{
		// Adds 1 to the level required for the matching menu, so a menu that needs level 4 gives
		// 5. Unlike IsFusionAvailable, counts other than 1 to 3 return 0 instead of falling back
		// to CardFusionMenu.
		switch( skillCount )
		{
			case 1:
				return 1 + CardMenuHelper.GetLevelRequiredForMenu( "CardFusionMenu" );
			case 2:
				return 1 + CardMenuHelper.GetLevelRequiredForMenu( "FusionLevel2" );
			case 3:
				return 1 + CardMenuHelper.GetLevelRequiredForMenu( "FusionLevel3" );
			default:
				return 0;
		}
	}

	/// <summary>
	/// Evaluates the required-cards function at the next fusion level (user.FusionLevel + 1) and
	/// casts to int, which truncates: 3.9 becomes 3.
	/// </summary>
	public int GetRequiredCardsForFusion( User user )
	{
		return (int)FusionLevelToRequiredCards.GetValue( user.FusionLevel + 1 );
	}

	/// <summary>
	/// Repeats the promotion test used inside GetFusionCost and GetFusionTime, so the three must
	/// change together. The result of GetEventToShow is dereferenced without a null check, so this
	/// expects an event object to be returned.
	/// </summary>
	public bool IsInFusionPromotion( Skill skillToCraft )
	{
		TourmentEventData ev = EventHelper.GetEventToShow();
		// && evaluates left to right and stops at the first false, so GetBonusSkills is called
		// only for a present event that replaces crafting parameters.
		if( ev.Status == EventStatus.Present && ev.ReplaceCraftingParameters
		    && ev.GetBonusSkills().Contains( skillToCraft.Id ) )
		{
			return true;
		}

		return false;
	}

	

	/// <summary>
	/// Prices the next fusion level, one above user.FusionLevel, then applies the same promotion
	/// cap as the level overload.
	/// </summary>
	public int GetFusionCost( User user, Skill skillToCraft )
	{
		return GetFusionCost( user.FusionLevel + 1, skillToCraft );
	}
		
	public int GetFusionCost( int fusionLevel, Skill skillToCraft )
	{
		// The function's float result is cast to int, dropping any fraction before the promotion
		// check.
		int cost = (int) FusionLevelToFusionCost.GetValue( fusionLevel );

		TourmentEventData ev = EventHelper.GetEventToShow();
		if( ev.Status == EventStatus.Present && ev.ReplaceCraftingParameters 
			&& ev.GetBonusSkills().Contains( skillToCraft.Id ) )
		{ // promotion for this skills
			// Takes the smaller of the event's maximum and the normal cost, so a promotion can
			// only lower the price. For example, 3000 with a maximum of 1000 gives 1000, while 500
			// stays 500. RoundToInt turns the float minimum back into an int.
			cost = Mathf.RoundToInt( Mathf.Min( ev.MaxCraftingPrice, cost ) );
		}

		return cost;
	}
		
	/// <summary>
	/// Like the cost overload, this times the next fusion level rather than the current one.
	/// </summary>
	public float GetFusionTime( User user, Skill skillToCraft )
	{
		return GetFusionTime( user.FusionLevel + 1, skillToCraft );
	}
		
	public float GetFusionTime( int fusionLevel, Skill skillToCraft )
	{
		// Crafting time comes from the level-to-time function and, unlike the cost, stays a float
		// with no rounding.
		float time = FusionLevelToFusionTime.GetValue( fusionLevel ); 

		TourmentEventData ev = EventHelper.GetEventToShow();
		if( ev.Status == EventStatus.Present && ev.ReplaceCraftingParameters
			&& ev.GetBonusSkills().Contains( skillToCraft.Id ) )
		{ // promotion for this skills
			// Same capping rule as the cost: a promoted skill's time is at most the event's
			// MaxCraftingTime and is never raised by it.
			time = Mathf.Min( ev.MaxCraftingTime, time );
		}

		return time; 
	}

	/// <summary>
	/// Converts remaining seconds into a speed-up cost through FusionTimeToSpeedupCost, then floors
	/// it at 1: a function result of 0.3 costs 1, and 12.6 costs 13. Even 0 or negative seconds
	/// cost at least 1. Mathf.RoundToInt rounds halves to the even number, so 2.5 gives 2.
	/// </summary>
	public int GetFusionSpeedupCost( float seconds )
	{
		return Mathf.RoundToInt( Mathf.Max( 1, FusionTimeToSpeedupCost.GetValue( seconds ) ) );
	}


	#region Math functions
	/// <summary>
	/// None of these MathFunction fields has an initializer, so each is null until assigned, and
	/// the fusion methods above dereference them directly.
	/// </summary>
	public MathFunction FusionLevelToFusionCost;
	public MathFunction FusionLevelToFusionTime;
	public MathFunction FusionTimeToSpeedupCost;
	public MathFunction FusionLevelToRequiredCards;

	/// <summary>
	/// GetForgeExchange returns one of these by facture, one function per facture including Hero.
	/// </summary>
	public MathFunction ForgeGoldExchange;
	public MathFunction ForgeSilverExchange;
	public MathFunction ForgeBronzeExchange;
	public MathFunction ForgePaperExchange;
	public MathFunction ForgeHeroExchange;
	#endregion
}
