/*
 * Holds the names of music, sound effect and voice clips as string constants, plus static helpers
 * that pick or build a name at run time. Both voice-over helpers end with an underscore and the
 * short name of LanguageManager's current language, so their result follows the active language.
 * GetFactionEnsignSoundFilename reads the current user's faction, and GetAvatarHitSoundFilename
 * maps an attack power and a card element onto the numbered attack constants. Both return an empty
 * string when no branch matches.
 */
using UnityEngine;

/**
 * This class holds information about all sound files available to the project.
 */
public class SoundFileNames {

    /** Music list. */

    /** MUSIC **/
    public const string MUSIC_ARENA = "arena" ;

    /// <summary>
    /// Values keep their spaces, capitals and separators exactly as written. Renaming a constant
    /// changes nothing for callers, but editing its string changes the clip name they pass on.
    /// </summary>
    public const string MUSIC_BATTLE1 = "Battle _ONE-F2_cutB";

    public const string MUSIC_BATTLE2 = "battle_2";

    public const string MUSIC_BATTLE3 = "battle_3";

    public const string MUSIC_BATTLE4 = "Batt_Nine_F1_cutB";

    public const string MUSIC_BATTLE_BOSS = "battle_boss" ;

    public const string MUSIC_CAMPAIGN_LOOP1 = "campaign_loop1";

    public const string MUSIC_CAMPAIGN_LOOP2 = "Kampania_Wsch_F2_LOOP1cut" ;

    public const string MUSIC_CARD_ALBUM = "Twierdza_II_zgr1-NLZ" ;

    public const string MUSIC_CRAFTING_ENTRY_PART1 = "Crafting_Entry1_F2";

    public const string MUSIC_CRAFTING_ENTRY_PART2 = "Crafting_Entry2_F2" ;

    public const string MUSIC_CRAFTING_OPEN = "Crafting_OpenCard_F1" ;

    public const string MUSIC_CRAFTING_OVERLAY_AND_OPEN = "Crafting_Duo_F1_Btrim";

    public const string MUSIC_CRAFTING_OVERLAY = "Crafting_overlay_F1" ;

    public const string MUSIC_DEFEAT = "defeat";

    /// <summary>
    /// The level-up variants of defeat and victory each store two separate names, a main one and a
    /// SUMMARY one.
    /// </summary>
    public const string MUSIC_DEFEAT_LVL_UP = "De-Le-De_mov1_F1B";

    public const string MUSIC_DEFEAT_LVL_UP_SUMMARY = "De-Le-De_mov2_F1";

    public const string MUSIC_FUF_BOOK = "Loop-Smooth-Transition" ;

    public const string MUSIC_FUF_BOOK_OPEN = "Opens-Book-1";

    public const string MUSIC_LEVEL_UP = "level_up";

    public const string MUSIC_NADA_BRAHMAN = "NadaBrah";

    public const string MUSIC_SHOP = "BattleSIX-zgr1NLZ" ;

    public const string MUSIC_TAVERN = "Tawerna_F1";

    public const string MUSIC_VICTORY = "Victory_IA_F1_wer2";

    public const string MUSIC_VICTORY_LVL_UP = "Vi-Le-Vi_F1_mov1" ;

    public const string MUSIC_VICTORY_LVL_UP_SUMMARY = "Vi-Le-Vi_F1_mov2";

    /** SFX */
    public const string SFX_NO_SOUND = "";

    public const string SFX_ALERT = "sfx_alert" ;

    /// <summary>
    /// Each element has four numbered attack names plus a MAIN name. GetAvatarHitSoundFilename uses
    /// suffixes 1 to 4 for powers 0 to 3 and never returns a MAIN constant.
    /// </summary>
    public const string SFX_ATTACK_FIRE1 = "fire_attack_01";

    public const string SFX_ATTACK_FIRE2 = "fire_attack_02" ;

    public const string SFX_ATTACK_FIRE3 = "fire_attack_03";

    public const string SFX_ATTACK_FIRE4 = "fire_attack_04";

    public const string SFX_ATTACK_FIRE_MAIN = "fire_attack_main";

    /// <summary>
    /// The NATURE attack names are paired with CardElement.Wood in GetAvatarHitSoundFilename.
    /// </summary>
    public const string SFX_ATTACK_NATURE1 = "nature_attack_01";

    public const string SFX_ATTACK_NATURE2 = "nature_attack_02";

    public const string SFX_ATTACK_NATURE3 = "nature_attack_03";

    public const string SFX_ATTACK_NATURE4 = "nature_attack_04" ;

    public const string SFX_ATTACK_NATURE_MAIN = "nature_attack_main";

    public const string SFX_ATTACK_WATER1 = "water_attack_01";

    public const string SFX_ATTACK_WATER2 = "water_attack_02";

    public const string SFX_ATTACK_WATER3 = "water_attack_03";

    public const string SFX_ATTACK_WATER4 = "water_attack_04";

    public const string SFX_ATTACK_WATER_MAIN = "water_attack_main";

    public const string SFX_AVATAR_CHANGE = "avatar_change";

    /// <summary>
    /// The trailing digit in each BUILDING value is part of the stored name; no code here adds it.
    /// </summary>
    public const string SFX_BUILDING_SINGLEPLAYER = "city_hub_adventure2";

    public const string SFX_BUILDING_MULTIPLAYER = "city_hub_coliseum2";

    public const string SFX_BUILDING_CARDALBUM = "city_hub_headqcuarters2";

    public const string SFX_BUILDING_SHOP = "city_hub_armory2";

    public const string SFX_BUILDING_TAVERN = "city_hub_tavern2" ;

    /// <summary>
    /// Card battle names exist per pair of elements, and each element also keeps a separate OLD
    /// name next to its pair names.
    /// </summary>
    public const string SFX_CARD_BATTLE_FIRE_NEUTRAL = "battle-fire_neutral";

    public const string SFX_CARD_BATTLE_FIRE_NATURE = "battle-fire_nature";

    public const string SFX_CARD_BATTLE_FIRE_OLD = "sfx_ogien-ogien_ID4";

    public const string SFX_CARD_BATTLE_NATURE_NEUTRAL = "battle-nature_neutral";

    public const string SFX_CARD_BATTLE_NATURE_WATER = "battle-nature_water";

    public const string SFX_CARD_BATTLE_NATURE_OLD = "sfx_drewno-drewno_ID11" ;

    public const string SFX_CARD_BATTLE_WATER_NEUTRAL = "battle-water_neutral";

    public const string SFX_CARD_BATTLE_WATER_FIRE = "battle-water_fire";

    public const string SFX_CARD_BATTLE_WATER_OLD = "sfx_woda-woda_ID8";

    public const string SFX_CARD_BATTLE_DUST_DUST = "battle-neutral_neautral";

    public const string SFX_CARD_DEADLOCK = "deadlock" ;

    public const string SFX_CARD_MOVE = "card_move";

    public const string SFX_CARD_MOVE_SHORTER = "card_move_shorter";

    public const string SFX_CARD_PUT_INTO_FUSION_OR_SCROLL = "card_chant";

    public const string SFX_CARD_PUT = "card_put3";

    public const string SFX_CARD_PUT_FIRE = "sfx_ogien_ID15";

    public const string SFX_CARD_PUT_NATURE = "sfx_drewno_ID17";

    public const string SFX_CARD_PUT_WATER = "sfx_woda_ID18";

    public const string SFX_DEFEAT = "gameplay_crush";

    /// <summary>
    /// SFX_END_TURN_BUTTON and SFX_FLIPCOIN_DECK_CHOOSEN hold the same string, so both give the
    /// same clip name, yet editing one leaves the other unchanged.
    /// </summary>
    public const string SFX_END_TURN_BUTTON = "sfx_slot_upadek_ID3" ;

    /// <summary>
    /// Apart from an empty string, these three ENLIST names are the only results
    /// GetFactionEnsignSoundFilename can return.
    /// </summary>
    public const string SFX_ENLIST_MAGES = "frakcja_magowie";

    public const string SFX_ENLIST_ROGUES = "frakcja_zwiadowcy" ;

    public const string SFX_ENLIST_WARRIORS = "frakcja_wojownicy";

    public const string SFX_ERROR = "tap_error2";

    public const string SFX_FLIPCOIN = "flipcoin2";

    public const string SFX_FLIPCOIN_DECK_CHOOSEN = "sfx_slot_upadek_ID3";

    public const string SFX_FLIPCOIN_CARD_CHOOSEN = "sfx_wykladanie_karty_ID10" ;

    public const string SFX_GET_COINS = "get_coins";

    public const string SFX_GET_DIAMONDS = "get_diamonds";

    public const string SFX_LEVEL_UP_BOOSTER = "level_up-booster-cut" ;

    public const string SFX_LEVEL_UP_BOOSTER_CLAIM = "level_up-klikniecie" ;

    public const string SFX_LEVEL_UP_BOOSTER_ENTER = "level_up-wejscie";

    public const string SFX_MAGIC = "magic";

    public const string SFX_MOVE_CARD_OUT_OF_DECK = "sfx_wykladanie_karty_ID9" ;

    public const string SFX_HINT = "tap_hint2";

    public const string SFX_NOTIFICATION = "notification" ;

    public const string SFX_OPEN_BOOSTER = "booster_open";

    public const string SFX_OPEN_BOOSTER_LOOP = "booster_open_loop";

    public const string SFX_QUIZ_CORRECT = "quiz_correct";

    public const string SFX_QUIZ_WRONG = "quiz_wrong";

    public const string SFX_REWARD_APPEAR = "reward_appear";

    /// <summary>
    /// The stored text of the SKILL names differs from the constant names, so keep each pair as
    /// written rather than deriving one from the other.
    /// </summary>
    public const string SFX_SKILL_ADD_CARD = "addcard";

    public const string SFX_SKILL_CHANGE_HP = "skills_strike";

    public const string SFX_SKILL_CHANGE_VALUE = "skills_secure";

    public const string SFX_SKILL_HIDE = "skills_kneel";

    public const string SFX_SKILL_HEALSHOT = "healshot";

    public const string SFX_SKILL_PEACE = "skills_stall";

    public const string SFX_SKILL_SCOUT = "skills_reveal" ;

    public const string SFX_SKILL_SCARE = "skills_settle";

    public const string SFX_SKILL_SURGE = "surge";

    public const string SFX_SKILL_TRAP = "skills_trap";

    public const string SFX_SKILL_TRICK = "skills_pindown";

    public const string SFX_SKILL_DOUBLE = "skills_raisestakes";

    public const string SFX_SKILL_CARD_CHANGE = "skills_card_change" ;

    public const string SFX_SKILL_SUBSTITUTE = "substitute";

    public const string SFX_SLOT_FADE = "slot_fade22";

    public const string SFX_SLOT_LIGHT = "slot_light22";

    public const string SFX_SPEND_COINS = "buy_coins";

    public const string SFX_SPEND_SHARDS = "buy_diamonds" ;

    /// <summary>
    /// There is one turn sound per card rarity. The VOICE_CARD_RARITY_ names further down cover the
    /// same rarities plus PAPER.
    /// </summary>
    public const string SFX_TURN_CARD_BRONZE = "turn_bronze_card";

    public const string SFX_TURN_CARD_GOLD = "turn_gold_card";

    public const string SFX_TURN_CARD_HERO = "turn_hero_card";

    public const string SFX_TURN_CARD_SILVER = "turn_silver_card" ;

    // PERK SOUNDS

    public const string SFX_BACKSTAB = "backstab";

    public const string SFX_BETRAYAL = "betrayal";

    public const string SFX_CEDE_AND_SEED = "cede_and_seed";

    public const string SFX_CHAMELEON = "chameleon";

    public const string SFX_CHANT = "chant";

    public const string SFX_CRUSH = "crush";

    public const string SFX_DUST_SHOT = "dust_shot" ;

    public const string SFX_EARTH_CHARGE = "earth_charge";

    public const string SFX_HERO_PUT_UP = "podniesienie_herosa";

    public const string SFX_HERO_PUT_DOWN = "wylozenie_herosa";

    public const string SFX_LEAP = "leap";

    public const string SFX_STRIKE = "strike";

    public const string SFX_VENDETTA = "vendetta";

    public const string SFX_VAMPIRE_KISS = "vampire_kiss" ;

    public const string SFX_DOPPLEGANGER = "doppleganger";

    public const string SFX_EXHAUST = "exhaust";

    public const string SFX_TERRIFY = "terrify";

    // DEMON SOUNDS

    public const string SFX_BREAK_CHANT = "break_chant";

    public const string SFX_CHANT_OF_OVERKILL = "chant_of_overkill";

    public const string SFX_CHANT_OF_SUBSTITUTION = "chant_of_substitution";

    public const string SFX_DISGUISE_ALLY = "disguise_ally";

    public const string SFX_FLOW_CHANGE = "flow_change";

    public const string SFX_INTIMIDATE = "intimidate";

    public const string SFX_MANEUVER = "maneuver";

    public const string SFX_MIMIC = "mimic";

    public const string SFX_MIRROR = "mirror";

    public const string SFX_MORPH = "morph";

    public const string SFX_OVERPOWER = "overpower";

    public const string SFX_POWER_REVERSE = "power_reverse";

    public const string SFX_POWER_SHIFT = "power_shift";

    public const string SFX_REFRESH = "refresh";

    public const string SFX_REGROUP = "regroup";

    public const string SFX_SEAL = "seal";

    public const string SFX_TORMENT = "torment";

    public const string SFX_VOID = "void" ;

    public const string SFX_FIRE_CHARGE = "fire_charge" ;

    public const string SFX_TIMER_TICKING = "timer_ticking";

    public const string SFX_TAP_BOOK = "tap_book2" ;

    public const string SFX_TAP_CLAIM = "tap_claim2";

    public const string SFX_TAP_MISSION_ON_MAP = "tap_missionmap2";

    public const string SFX_TAP_UNIVERSAL_NON_INTERACTIVE = "tap_universal_ni2_cut";

    public const string SFX_TAP_UNIVERSAL_INTERACTIVE = "tap_universal_in2";

    public const string SFX_TAP_LAVA = "tap_lava2";

    public const string SFX_TAP_LAVA_TOUCH_FIN = "tap_lava4";

    public const string SFX_TAP_SHELF_OPEN = "tap_shelf1" ;

    public const string SFX_TAP_SHELF_CLOSE = "tap_shelf2" ;

    public const string SFX_THUNDER = "tap_cloud2" ;

    public const string SFX_VICTORY = "gameplay_victory";

    /// <summary>
    /// VOICE_ values already end in _ann and carry no language part. Passing one to
    /// GetVoiceOverFileName(string) appends it, so VOICE_BATTLE_BEGINS becomes "battlebegins_ann_"
    /// followed by the language short name.
    /// </summary>
    public const string VOICE_BATTLE_BEGINS = "battlebegins_ann" ;

    public const string VOICE_CARD_RARITY_BRONZE = "booster_bronze_ann";

    public const string VOICE_CARD_RARITY_GOLD = "booster_gold_ann";

    public const string VOICE_CARD_RARITY_PAPER = "booster_paper_ann";

    public const string VOICE_CARD_RARITY_SILVER = "booster_silver_ann" ;

    public const string VOICE_CARD_HERO = "booster_hero_ann" ;

    /// <summary>
    /// Several VOICE values are a number, an underscore, a word and _ann. That is the same shape
    /// the int and Sheet overload builds when alternativeVoice is left at its default.
    /// </summary>
    public const string VOICE_DEADLOCK = "195_interface_ann" ;

    public const string VOICE_DOUBLE_DAMAGE = "196_interface_ann" ;

    public const string VOICE_DEFEAT = "3_gameplay_ann" ;

    public const string VOICE_DRAW = "5_gameplay_ann" ;

    public const string VOICE_INCORRECT_CARD_COUNT = "188_interface_ann" ;

    public const string VOICE_LEVEL_UP = "128_interface_ann" ;

    public const string VOICE_ONE_LAST_CHANCE = "15_gameplay_ann" ;

    public const string VOICE_TIME_IS_RUNNING_OUT = "time_run_out_ann" ;

    public const string VOICE_TIME_RAN_OUT = "time_end_ann" ;

    public const string VOICE_YOUR_TURN = "16_gameplay_ann" ;

    public const string VOICE_VICTORY = "1_gameplay_ann" ;

    /// <summary>
    /// Default value of alternativeVoice. Only this value selects the plain _ann ending; any other
    /// value selects _ann_alt followed by the number.
    /// </summary>
    private const int DEFULT_VOICE = 0 ;

    /// <summary>
    /// Appends an underscore and the current language's short name to the given base. A null base
    /// concatenates as empty and gives just "_" plus the short name.
    /// </summary>
    public static string GetVoiceOverFileName (string voiceOverFile) {
        return voiceOverFile + "_" + LanguageManager.GetLanguageShortName (LanguageManager.Instance.CurrentLanguage) ;
    }

    /// <summary>
    /// Joins the id, an underscore, the sheet's enum name in lower case, the ending chosen by
    /// alternativeVoice, then "_" and the language short name. For example, id 12 with
    /// Sheet.Interface and alternativeVoice 2 gives "12_interface_ann_alt2_" plus the short name.
    /// With the default voice it gives "12_interface_ann_" plus the short name.
    /// </summary>
    public static string GetVoiceOverFileName (int textId, Sheet sheet, int alternativeVoice = DEFULT_VOICE) {
        return textId + "_" + sheet.ToString ().ToLower () + (alternativeVoice == DEFULT_VOICE ? "_ann" : "_ann_alt" + alternativeVoice)
            + "_" + LanguageManager.GetLanguageShortName (LanguageManager.Instance.CurrentLanguage) ;
    }

    /// <summary>
    /// The choice depends only on UserInterface.CurrentUser.Faction. Any faction other than
    /// Enchanters, Warriors or Rogues leaves the result empty.
    /// </summary>
    public static string GetFactionEnsignSoundFilename (CardFraction faction) {
        string factionEnsignSoundFilename = string.Empty ;
        // Enchanters maps to SFX_ENLIST_MAGES, Warriors to SFX_ENLIST_WARRIORS and Rogues to
        // SFX_ENLIST_ROGUES.
        if (UserInterface.CurrentUser.Faction == CardFraction.Enchanters) {
            factionEnsignSoundFilename = SoundFileNames.SFX_ENLIST_MAGES ;
        }
        else if (UserInterface.CurrentUser.Faction == CardFraction.Warriors) {
            factionEnsignSoundFilename = SoundFileNames.SFX_ENLIST_WARRIORS ;
        }
        else if (UserInterface.CurrentUser.Faction == CardFraction.Rogues) {
            factionEnsignSoundFilename = SoundFileNames.SFX_ENLIST_ROGUES ;
        }
        return factionEnsignSoundFilename ;
    }

    /// <summary>
    /// The power picks the number and the element picks the family. Power 0 to 3 gives suffix 1 to
    /// 4, so power 2 with CardElement.Water returns SFX_ATTACK_WATER3.
    /// </summary>
    public static string GetAvatarHitSoundFilename (int power, CardElement cardElement) {
        // Starts as string.Empty, so a power outside 0 to 3, or an element other than Fire, Water
        // and Wood, falls through both switches and returns empty rather than null.
        string hitSoundFileName = string.Empty ;

        switch (power) {
            // Each power case repeats the same element switch with a different numbered constant.
            // Adding an element means adding it to all four blocks.
            case 0: {
                switch (cardElement) {
                    case CardElement.Fire: {
                        hitSoundFileName = SoundFileNames.SFX_ATTACK_FIRE1 ;
                        break ;
                    }
                    case CardElement.Water: {
                        hitSoundFileName = SoundFileNames.SFX_ATTACK_WATER1 ;
                        break ;
                    }
                    case CardElement.Wood: {
                        hitSoundFileName = SoundFileNames.SFX_ATTACK_NATURE1 ;
                        break ;
                    }
                }
                break ;
            }
            case 1: {
                switch (cardElement) {
                    case CardElement.Fire: {
                        hitSoundFileName = SoundFileNames.SFX_ATTACK_FIRE2 ;
                        break ;
                    }
                    case CardElement.Water: {
                        hitSoundFileName = SoundFileNames.SFX_ATTACK_WATER2 ;
                        break ;
                    }
                    case CardElement.Wood: {
                        hitSoundFileName = SoundFileNames.SFX_ATTACK_NATURE2 ;
                        break ;
                    }
                }
                break ;
            }
            case 2: {
                switch (cardElement) {
                    case CardElement.Fire: {
                        hitSoundFileName = SoundFileNames.SFX_ATTACK_FIRE3 ;
                        break ;
                    }
                    case CardElement.Water: {
                        hitSoundFileName = SoundFileNames.SFX_ATTACK_WATER3 ;
                        break ;
                    }
                    case CardElement.Wood: {
                        hitSoundFileName = SoundFileNames.SFX_ATTACK_NATURE3 ;
                        break ;
                    }
                }
                break ;
            }
            case 3: {
                switch (cardElement) {
                    case CardElement.Fire: {
                        hitSoundFileName = SoundFileNames.SFX_ATTACK_FIRE4 ;
                        break ;
                    }
                    case CardElement.Water: {
                        hitSoundFileName = SoundFileNames.SFX_ATTACK_WATER4 ;
                        break ;
                    }
                    case CardElement.Wood: {
                        hitSoundFileName = SoundFileNames.SFX_ATTACK_NATURE4 ;
                        break ;
                    }
                }
                break ;
            }
        }
        return hitSoundFileName ;
    }
}
