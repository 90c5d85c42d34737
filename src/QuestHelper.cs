/*
 * Computes quest targets, packs quest numbers into SmartFox byte arrays with two-bit width tags,
 * and decides whether and where a quest can be pursued from the menus. GetIterationDefault and
 * GetMaxProgressForQuestType give progress targets, and one-step quest types are capped at 1.
 * GetMinimumTypeToStoreData picks a value's width, the PutDataTypeInfo helpers record that width
 * in a header byte or short, and PutDataInByteArray writes the value. Readers decode the header
 * first, then call GetDataFromByteArray in the same order the values were written.
 * CanQuestBeActivated and CanGoToQuestScreenWithCurrentDeck act as gates, and
 * GoToQuestTargetScreen enters the menu held in the quest's ScreenToGo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Util;

public class QuestHelper
{
    /// <summary>
    /// Returns 1 for the quest types that isQuestFinishesInOneStep lists, and returns the caller's
    /// maxProgress unchanged for every other type.
    /// </summary>
    public static int GetMaxProgressForQuestType(QuestType questType, int maxProgress)
    {
        int result = maxProgress;

        if (isQuestFinishesInOneStep(questType))
        {
            result = 1;
        }

        return result;
    }

    /// <summary>
    /// True for the five types that complete in a single step. GetMaxProgressForQuestType relies on
    /// this list, so adding a type here also caps its target at 1.
    /// </summary>
    public static bool isQuestFinishesInOneStep(QuestType questType)
    {
        return questType == QuestType.WinWithXMoreHP || 
               questType == QuestType.WinGameInXTurns || 
               questType == QuestType.FinishMissionXinChapterYinZTurns || 
               questType == QuestType.DealAtLeastXDamageAtOnce ||
               questType == QuestType.UseIndividualCardOfTypeXTimes;
    }

    /// <summary>
    /// Gives the target of a repeated quest at a given iteration. The first numeric parameter
    /// supplies the base target (Item1) and a growth factor (Item2). Without numeric parameters the
    /// quest's MaxProgress is used, whatever the iteration.
    /// </summary>
    public static int GetIterationDefault(QuestData questData, int iteration)
    {
        int result = questData.MaxProgress;

        if (questData.ParametersNumeric.Count > 0)
        {
            int minProgress = questData.ParametersNumeric[0].Item1;
            float iterationFactor = questData.ParametersNumeric[0].Item2;

            // An iteration of 0 or below gives the base target unchanged.
            if (iteration > 0)
            {
                if (questData.UseMultiplicationIteration)
                {
                    // Geometric growth, floored. Example: base 10, factor 1.5 and iteration 2 give
                    // floor(10 * 2.25) = 22.
                    result = Mathf.FloorToInt(minProgress * Mathf.Pow(iterationFactor, iteration));
                }
                else
                {
                    // Linear growth, floored. The same example gives floor(10 + 2 * 1.5) = 13.
                    result = Mathf.FloorToInt(minProgress + iteration * iterationFactor);
                }
            }
            else
            {
                result = minProgress;
            }
        }

        return result;
    }

    #region DataTypeManipulation
    /// <summary>
    /// Writes data at the narrowest width that GetMinimumTypeToStoreData picks. The reader must
    /// learn that width separately, from a tag set for the same value with PutDataTypeInfoInByte or
    /// PutDataTypeInfoInShort.
    /// </summary>
    public static ByteArray PutDataInByteArray(int data, ByteArray byteArray)
    {
        return PutDataInByteArray(data, byteArray, GetMinimumTypeToStoreData(data));
    }

    /// <summary>
    /// Appends data at the chosen width and truncates it by cast if the width is too small; 300
    /// written as ByteData keeps only its low eight bits. Any other dataType value writes nothing.
    /// Returns the same ByteArray so calls can be chained.
    /// </summary>
    public static ByteArray PutDataInByteArray(int data, ByteArray byteArray, QuestVarDataType dataType)
    {
        switch (dataType)
        {
            case QuestVarDataType.ByteData:
                byteArray.WriteByte((byte)data);
                break;

            case QuestVarDataType.ShortData:
                byteArray.WriteShort((short)data);
                break;

            case QuestVarDataType.IntData:
                byteArray.WriteInt(data);
                break;
        }

        return byteArray;
    }
    /// <summary>
    /// Reads one value at the given width from the array's current position, so reads must follow
    /// the write order. A dataType that matches no case reads nothing and returns 0.
    /// </summary>
    public static int GetDataFromByteArray(ByteArray byteArray, QuestVarDataType dataType)
    {
        int result = 0;

        switch (dataType)
        {
            case QuestVarDataType.ByteData:
                result = byteArray.ReadByte();
                break;

            case QuestVarDataType.ShortData:
                result = byteArray.ReadShort();
                break;

            case QuestVarDataType.IntData:
                result = byteArray.ReadInt();
                break;
        }

        return result;
    }
    /// <summary>
    /// Picks the narrowest width: 0..255 fits ByteData, -32768..-1 and 256..32767 fit ShortData,
    /// and everything else needs IntData. Negative values never get ByteData, since the byte cast
    /// would drop the sign. Examples: 200 gives ByteData, -5 and 300 give ShortData, and 40000
    /// gives IntData.
    /// </summary>
    public static QuestVarDataType GetMinimumTypeToStoreData(int data)
    {
        if (data < -32768)
            return QuestVarDataType.IntData;

        if (data < 0)
            return QuestVarDataType.ShortData;

        if (data <= 255)
            return QuestVarDataType.ByteData;

        if (data <= 32767)
            return QuestVarDataType.ShortData;

        return QuestVarDataType.IntData;
    }

    /// <summary>
    /// Only ever sets a bit. When val is false it returns data unchanged and never clears a bit
    /// already set at that position.
    /// </summary>
    public static byte SetBit(byte data, bool val, int position = 0)
    {
        int digit = (val ? 1 : 0) << position;
        return (byte)(data | digit);
    }

    public static bool GetBit(byte data, int position = 0)
    {
        int digit = (data >> position) & 1;
        return digit > 0;
    }

    /// <summary>
    /// Stores a width tag in two bits of a header byte, counting slots from the top. Index 0 uses
    /// bits 7-6, index 1 bits 5-4, index 2 bits 3-2 and index 3 bits 1-0, so valid indexes are 0 to
    /// 3. The tag is ORed in, so its slot must still be clear, and the enum's numeric value must
    /// fit in two bits.
    /// </summary>
    public static byte PutDataTypeInfoInByte(byte inByte, QuestVarDataType dataType, int dataTypeIndex = 0)
    {
        int shift = 6 - dataTypeIndex * 2;

        byte dataTypeByte = (byte)((byte)dataType << shift);
        return (byte)(inByte | dataTypeByte);
    }

    public static byte PutDataTypeInfoInByte(byte inByte, int data, int dataTypeIndex = 0)
    {
        return PutDataTypeInfoInByte(inByte, GetMinimumTypeToStoreData(data), dataTypeIndex);
    }

    /// <summary>
    /// Reverses PutDataTypeInfoInByte: it masks the two bits of the given slot and shifts them down
    /// to recover the tag.
    /// </summary>
    public static QuestVarDataType GetDataTypeInfoFromByte(byte inByte, int dataTypeIndex = 0)
    {
        int shift = 6 - dataTypeIndex * 2;
        var dataType = (QuestVarDataType)((((3 << shift) & inByte) >> shift));
        return dataType;
    }

    /// <summary>
    /// Tags a short header the same way. Index 0 uses bits 14-13 and each higher index moves down
    /// two bits, which leaves bit 15, the sign bit, free. The width is derived from data here
    /// rather than passed in. Example: index 1 uses shift 11, bits 12-11.
    /// </summary>
    public static short PutDataTypeInfoInShort(short inByte, int data, int dataTypeIndex = 0)
    {
        QuestVarDataType dataType = GetMinimumTypeToStoreData(data);

        int shift = 13 - dataTypeIndex * 2;
        short dataTypeByte = (short)((int)dataType << shift);
        return (short)(inByte | dataTypeByte);
    }

    /// <summary>
    /// Reads the two-bit tag that PutDataTypeInfoInShort wrote at the same index.
    /// </summary>
    public static QuestVarDataType GetDataTypeInfoFromShort(short inShort, int dataTypeIndex = 0)
    {
        int shift = 13 - dataTypeIndex * 2;
        var dataType = (QuestVarDataType)((((3 << shift) & inShort) >> shift));
        return dataType;
    }

    //remove my 2bits from thebyte adn return my decoded data
    public static QuestVarDataType RemoveDataTypeFromByte(ref byte dataByte, int dataTypeIndex)
    {
        // The tag is read before its bits are cleared, because reading afterwards would always
        // yield 0. Every other bit of the byte is kept.
        int shift = 6 - dataTypeIndex * 2;
        int dataInt = (int)dataByte;

        QuestVarDataType dataType = GetDataTypeInfoFromByte(dataByte, dataTypeIndex);

        // ANDing with the complement of the slot's set bits zeroes only those two bits. Example:
        // for slot 0, 0b11010010 becomes 0b00010010.
        dataByte = (byte)(dataInt & ~((3 << shift) & dataInt));

        return dataType;
    }

    /// <summary>
    /// Works like RemoveDataTypeFromByte on a short header, with extra handling for the sign bit.
    /// </summary>
    public static QuestVarDataType RemoveDataTypeFromShort(ref short dataShort, int dataTypeIndex)
    {
        int shift = 13 - dataTypeIndex * 2;
        int dataInt = (int)dataShort;

        QuestVarDataType dataType = GetDataTypeInfoFromShort(dataShort, dataTypeIndex);

        // Bit 15 is saved here and ORed back after the slot is cleared, so the sign of the result
        // always matches the input.
        short oneBit = (short)(dataInt & 0x8000);
        dataShort = (short)(dataInt & ~((3 << shift) & dataInt));
        dataShort = (short)(dataShort | oneBit);

        return dataType;
    }
    #endregion

    /// <summary>
    /// Equal only when both dictionaries are non-null, have the same count, and every key of dict1
    /// exists in dict2 with the same value. Equal counts plus that check cover dict2's keys too.
    /// Two null dictionaries compare as not equal.
    /// </summary>
    public static bool IsParametersDictionariesEqual(Dictionary<QuestParameter, int> dict1, Dictionary<QuestParameter, int> dict2)
    {
        if (dict1 == null || dict2 == null)
            return false;

        if (dict1.Count != dict2.Count)
            return false;

        foreach (var key in dict1.Keys)
        {
            if (!dict2.ContainsKey(key) || (dict2.ContainsKey(key) && dict2[key] != dict1[key]))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Builds parameters from alternating key/value ints. Example: (3, 5, 4, 7) maps QuestParameter
    /// 3 to 5 and QuestParameter 4 to 7. A repeated key keeps its last value.
    /// </summary>
    public static Dictionary<QuestParameter, int> CreateQuestParamsDictionary(params int[] parameters)
    {
        Dictionary<QuestParameter, int> result = new Dictionary<QuestParameter, int>();
        // An odd count leaves a key with no value, so the method logs an error and returns null
        // rather than an empty dictionary; callers must handle null.
        if (parameters.Length % 2 != 0)
        {
            TDebug.LogError("CreateQuestParamsDictionary parameters has odd number of parameters.");
            return null;
        }

        for (int i = 0; i < parameters.Length; i += 2)
        {
            result[(QuestParameter)parameters[i]] = parameters[i + 1];
        }

        return result;
    }

    public static Dictionary<QuestParameter, int> CreateQuestParamsDictionary(QuestParameter questParameter, int val)
    {
        Dictionary<QuestParameter, int> result = new Dictionary<QuestParameter, int>();

        result.Add(questParameter, val);
        return result;
    }

    /// <summary>
    /// Chooses the menu a quest leads to from its type. Types not listed here fall to ArenaDefault.
    /// </summary>
    public static GoToScreen GetGoToScreenForQuestType(QuestData questData)
    {
        QuestType questType = questData.Type;

        GoToScreen resultGoToScreen = GoToScreen.ArenaDefault; 

        switch (questType)
        {
            case QuestType.InviteAFriend:
                resultGoToScreen = GoToScreen.Vassals;
                break;

            case QuestType.BuyFirstBooster:
            case QuestType.OwnXCardsOfCardType:
            case QuestType.OwnXCards:
                resultGoToScreen = GoToScreen.ShopBooster;
                break;

            case QuestType.EnterBuilding:
                resultGoToScreen = GoToScreen.BuildingType;
                break;

            case QuestType.OpenRulebook:
                resultGoToScreen = GoToScreen.OptionsTab;
                break;

            case QuestType.FinishMissionXinChapterY:
            case QuestType.FinishMissionXinChapterYUsingOnlyCardsOfType:
            case QuestType.FinishMissionXinChapterYinZTurns:
            case QuestType.FinishMissionXinChapterYWithoutCardsOfType:
            case QuestType.FinishMissionXinChapterYWithoutCardsWithSkillZ:
                resultGoToScreen = GoToScreen.CampaignMissionXInChapterY;
                break;

            case QuestType.CraftCardForTheFirstTime:
            case QuestType.GetFirstCardWithXSkills:
                resultGoToScreen = GoToScreen.Crafting;
                break;

            case QuestType.EnterCityXTimes:
                resultGoToScreen = GoToScreen.City;
                break;

            case QuestType.WinXGamesOfType:
            case QuestType.PlayXGamesOfType:
            case QuestType.WinXGamesOfTypeInARow: 
                {
                    // Campaign is checked before Casual, and a GameType that matches neither goes
                    // to ArenaDefault.
                    if (questData.CheckIfParameterValueEquals(QuestParameter.GameType, (int)GameMode.Campaign))
                        resultGoToScreen = GoToScreen.Campaign;
                    else if (questData.CheckIfParameterValueEquals(QuestParameter.GameType, (int)GameMode.Casual))
                        resultGoToScreen = GoToScreen.ArenaCasual;
                    else
                        resultGoToScreen = GoToScreen.ArenaDefault;

                    break;
                }

            case QuestType.KillXOpponentCardsOfTypeAndColor:             
            case QuestType.UseXCardsOfTypeAndColor:
            case QuestType.DealDoubleDamageXTimes:
            case QuestType.DealAtLeastXDamageAtOnce:
            case QuestType.DealXDamageTotal:
            case QuestType.EarnXGold:
            case QuestType.UseXCardsOfColor:
            case QuestType.UseSkillXTimes:
            case QuestType.KillXOpponentCardsOfColor:
                // For these quest types, players without access to the ranking tab are sent to the
                // campaign instead of the arena.
                if (CardMenuHelper.HasAccessToMenu("RankingMenuTab"))
                    resultGoToScreen = GoToScreen.ArenaDefault;
                else
                    resultGoToScreen = GoToScreen.Campaign;
                break;

            default:
                resultGoToScreen = GoToScreen.ArenaDefault;
                break;
        }
         
        return resultGoToScreen;
    }


    /**
     * Some quests should be disabled if the route to quest screen depend on player progress.
     */
    public static bool CanQuestBeActivated(QuestData questData)
    {
        // One-time action quests stay available only while the matching user action count is still
        // 0.
        if (questData.Type == QuestType.OpenRulebook)
        {
            return UserInterface.CurrentUser.Actions.GetValue(UserAction.OpenRulebook) == 0;
        }
        if (questData.Type == QuestType.InviteAFriend)
        {
            if (QuestInterface.IsDailyQuestsGroup(questData.Group))
            {
                // Daily invite quests also need a SwrveComponent instance with an initialised SDK
                // and a player of at least level 5. The null check runs before the SDK is touched,
                // so a missing instance returns false.
                return UserInterface.CurrentUser.Actions.GetValue(UserAction.InviteFriend) == 0 && SwrveComponent.Instance != null && SwrveComponent.Instance.SDK.Initialised && UserInterface.CurrentUser.Level >= 5;
            }
            else
            {
                return UserInterface.CurrentUser.Actions.GetValue(UserAction.InviteFriend) == 0;
            }
        }
        if (questData.Type == QuestType.EnterDailyTaskFirstTime)
        {
            return UserInterface.CurrentUser.Actions.GetValue(UserAction.EnterQuest) == 0;
        }
        if (questData.Type == QuestType.WatchAdInDiamondsShop)
        {
            return UserInterface.CurrentUser.Actions.GetValue(UserAction.WatchDiamondMovie) == 0;
        }

        // Game-type quests set to Multiplayer need the ranking tab, and the block below does the
        // same for Casual. Any other game type, or a missing GameType, falls through to the later
        // checks.
        if (questData.Type == QuestType.WinXGamesOfType || questData.Type == QuestType.PlayXGamesOfType)
        {
            if (questData.Parameters.ContainsKey(QuestParameter.GameType))
            {
                if (questData.Parameters[QuestParameter.GameType] == (int)GameMode.Multiplayer)
                    return CardMenuHelper.HasAccessToMenu("RankingMenuTab");
            }
        }

        if (questData.Type == QuestType.WinXGamesOfType || questData.Type == QuestType.PlayXGamesOfType)
        {
            if (questData.Parameters.ContainsKey(QuestParameter.GameType))
            {
                if (questData.Parameters[QuestParameter.GameType] == (int)GameMode.Casual)
                    return CardMenuHelper.HasAccessToMenu("RankingMenuTab");
            }
        }

        // A hero card-type quest is offered only if the album holds at least one Hero card; the
        // loop returns at the first one it finds.
        if (questData.Type == QuestType.UseXCardsOfTypeAndColor && questData.CheckIfParameterValueEquals(QuestParameter.CardType, (int)CardType.Hero))
        {
            // no neutral heroes in collection 
            for (int i = 0; i < UserInterface.CurrentUser.CardsAlbum.Count; i++)
            {
                if (UserInterface.CurrentUser.CardsAlbum[i].Type == CardType.Hero)
                    return true;
            }
            return false;
        }

        // Every other quest type is always allowed.
        return true;
    }

    /// <summary>
    /// Enters the menu named by the quest's ScreenToGo. Screen values with no case here, such as
    /// Default, do nothing.
    /// </summary>
    public static void GoToQuestTargetScreen(QuestData questData)
    {
        switch (questData.ScreenToGo)
        {
            case GoToScreen.ArenaDefault:
                CardMenuHelper.MultiplayerMenu.Enter();
                break;
            case GoToScreen.Crafting:
                CardMenuHelper.CardAlbum.GetSubmenu("CardFusionMenu", false).Enter();
                break;
            case GoToScreen.ArenaRanking:
                CardMenuHelper.MultiplayerMenu.GetSubmenu("RankingMenuTab", false).Enter ();
                break;
            case GoToScreen.Campaign:
                CardMenuHelper.SingleplayerMenu.Enter();
                break;
            case GoToScreen.ArenaCasual:
                CardMenuHelper.MultiplayerMenu.GetSubmenu ("CasualMenu", false).Enter ();
                break;
            case GoToScreen.ArenaFriends:
                CardMenuHelper.MultiplayerMenu.GetSubmenu ("FriendlistMenu", false).Enter ();
                break;
            case GoToScreen.Events:
                CardMenuHelper.Tavern.GetSubmenu ("EventsMenu", false).Enter ();
                break;
            case GoToScreen.Quests:
                CardMenuHelper.Tavern.GetSubmenu ("QuestMenu", false).Enter ();
                break;
            case GoToScreen.Vassals:
                CardMenuHelper.Tavern.GetSubmenu ("VassalsMenu", false).Enter ();
                break;
            //Go to OptionsMenu
            case GoToScreen.OptionsTab:
                OpenOptionsTab();
                break;

            case GoToScreen.BuildingType:
                if (questData.Parameters.ContainsKey(QuestParameter.BuildingType))
                {
                    // The BuildingType parameter's int value is itself a QuestParameter member
                    // naming the building. A missing parameter or an unlisted building leaves the
                    // player where they are.
                    QuestParameter buildingType = (QuestParameter)questData.Parameters[QuestParameter.BuildingType];
                    switch (buildingType)
                    {
                        case QuestParameter.BuildingTypeArena:
                            CardMenuHelper.MultiplayerMenu.Enter();
                            break;
                        case QuestParameter.BuildingTypeArmory:
                            CardMenuHelper.MarketplaceMenu.Enter();
                            break;
                        case QuestParameter.BuildingTypeCampaign:
                            CardMenuHelper.SingleplayerMenu.Enter();
                            break;
                        case QuestParameter.BuildingTypeCardAlbum:
                            CardMenuHelper.CardAlbum.Enter();
                            break;
                        case QuestParameter.SinglePlayerGame:
                            CardMenuHelper.Tavern.Enter();
                            break;
                    }
                }
            break;

        case GoToScreen.CampaignMissionXInChapterY:
            if (questData.Parameters.ContainsKey(QuestParameter.Mission) && questData.Parameters.ContainsKey(QuestParameter.Chapter))
            {
                // The Mission parameter is 1-based. The 0-based value is used for the progress and
                // next-mission checks, and the 1-based one is passed to EnterCampaignMenu.
                // Example: parameter 3 checks mission 2 and shows mission 3.
                int mission = questData.Parameters[QuestParameter.Mission] - 1;
                int missionToShow = mission + 1;

                int chapter = questData.Parameters[QuestParameter.Chapter];

                int activeChapter;
                int activeMission;
                CampaignHelper.NextAvaliableMission(out activeChapter, out activeMission);

                // Opens the exact mission only if its progress is not -1 or it is the next
                // available mission. Otherwise, or when either parameter is missing, the player
                // gets the single-player menu.
                bool canNavigateTingsInCampaign = (CampaignHelper.GetProgress(chapter, mission) != -1) ||
                                                        (activeMission == mission && activeChapter == chapter);
                if (canNavigateTingsInCampaign)
                {
                    CardMenuHelper.EnterCampaignMenu(chapter, missionToShow);
                }
                else
                {
                    CardMenuHelper.SingleplayerMenu.Enter();
                }
            }
            else
            {
                CardMenuHelper.SingleplayerMenu.Enter();
            }
            break;

        case GoToScreen.City:
            CardMenuHelper.MainMenu.Enter();
            break;

        case GoToScreen.ShopBooster:
            CardMenuHelper.MarketplaceMenu.GetSubmenu("BoostersMenu", false).Enter();
            break;
        }
    }

    /// <summary>
    /// Goes through OpenPlayerBarTab, so it does nothing when that method's conditions fail.
    /// </summary>
    private static void OpenOptionsTab()
    {

        // go to options tab
        OpenPlayerBarTab("Tab2");
    }

    public static void OpenPlayerBarTab(string tab = null)
    {
        // The bar opens only when the main avatar exists and the top menu belongs to the main
        // menu. No loading screen may be active, unless an SDK message is showing. Otherwise the
        // call silently does nothing.
        if (AvatarPart.MainAvatar != null && CardMenuHelper.MainMenu.Contains(MainMenuManager.Instance.TopMenuName) &&
            (Loading.Instance == null || !Loading.Instance.IsEnabled ||
            SwrveComponent.Instance.SDK.IsMessageDispaying()))
        {
            // The header is hidden first and the tab is set before Show, so the bar opens on the
            // requested tab. A null tab keeps the bar's current tab.
            if (MenuHeader.Instance != null)
            {
                MenuHeader.Instance.Hide(null);
            }

            if (tab != null)
            {
                PlayerBar.Instance.CurrentTab = tab;
            }

            PlayerBar.Instance.Show(AvatarPart.MainAvatar, null);
        }
    }
    /// <summary>
    /// Returns false only when the quest leads to a screen that needs a deck and the current deck
    /// fails HasCorrectDeck.
    /// </summary>
    public static bool CanGoToQuestScreenWithCurrentDeck (QuestData questData) {
        bool isNpcArenaQuest = questData.CheckParameterValue (QuestParameter.BuildingType, (pV) => {
            return pV == (int)QuestParameter.NPCBuildingArenaA || pV == (int)QuestParameter.NPCBuildingArenaB;
        });

        // The deck check applies to Default, ArenaRanking, ArenaCasual, ArenaFriends and campaign
        // mission screens, plus quests whose BuildingType is either NPC arena.
        bool checkDeck = 
            questData.ScreenToGo == GoToScreen.Default || 
            questData.ScreenToGo == GoToScreen.ArenaRanking || 
            questData.ScreenToGo == GoToScreen.ArenaCasual || 
            questData.ScreenToGo == GoToScreen.ArenaFriends ||
            questData.ScreenToGo == GoToScreen.CampaignMissionXInChapterY ||
            questData.ScreenToGo == GoToScreen.ArenaFriends || 
            isNpcArenaQuest;
            
        // This parses as (checkDeck && HasCorrectDeck) || !checkDeck, so the deck is inspected
        // only when a check is needed, with showLoadDeckAvatar passed as false.
        return checkDeck && CardMenuHelper.HasCorrectDeck(showLoadDeckAvatar : false) || !checkDeck;
    }
}
