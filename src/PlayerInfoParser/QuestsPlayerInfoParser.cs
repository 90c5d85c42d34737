namespace PlayerInfoParser
{
    using System;
    using System.Collections.Generic;
    using Sfs2X.Entities.Data;
    using Sfs2X.Util;

    /// <summary>
    /// The player's quests: Parse and LoadDefault give the user the configuration's quests (QuestsParser) and daily
    /// quests (DailyQuestsParser), then Parse reads back the stored state of each group: a quest group's progress,
    /// claims and seen flags by position (QuestCollection.ToByteArrayOptimized), a daily group's current quest and the
    /// quests already drawn (DailyQuestCollection.ToByteArrayOptimized). The rewards cycle is DailyQuestPlayerInfoParser's.
    /// </summary>
    public class QuestsPlayerInfoParser : SubParser
    {
        public const string QUESTS = "qs";

        public override void LoadDefault(ref User user)
        {
            new QuestsParser().ParseQuests(MainParser.QuestsConfiguration);
            new DailyQuestsParser().ParseDailyQuests(MainParser.DailyQuestsConfiguration);
        }

        public override void Pack(User user, ref SFSObject playerInfo)
        {
            foreach (QuestGroup group in Enum.GetValues(typeof(QuestGroup)))
            {
                QuestCollection collection = QuestInterface.GetQuestCollectionForQuestGroup(group, user);
                if (collection != null)
                {
                    playerInfo.PutUtfString(Signature(QUESTS, (int)group), Convert.ToBase64String(collection.ToByteArrayOptimized().Bytes));
                }
            }
        }

        public override void Parse(SFSObject playerInfo, ref User user, int version)
        {
            LoadDefault(ref user);
            foreach (QuestGroup group in Enum.GetValues(typeof(QuestGroup)))
            {
                QuestCollection collection = QuestInterface.GetQuestCollectionForQuestGroup(group, user);
                string key = Signature(QUESTS, (int)group);
                if (collection == null || !playerInfo.ContainsKey(key))
                {
                    continue;
                }
                ByteArray bytes = new ByteArray(Convert.FromBase64String(playerInfo.GetUtfString(key)));
                if (collection is DailyQuestCollection)
                {
                    ParseDailyCollection((DailyQuestCollection)collection, DailyQuestCollection.newFromByteArrayOptimized(bytes));
                }
                else
                {
                    ParseCollection(collection, bytes);
                }
            }
        }

        private static void ParseCollection(QuestCollection collection, ByteArray bytes)
        {
            List<QuestData> quests = collection.GetQuestsList();
            int count = bytes.ReadByte();
            for (int i = 0; i < count && i < quests.Count; i++)
            {
                QuestData stored = QuestData.newFromByteArrayOptimized(new ByteArray(bytes.ReadBytes(bytes.ReadShort())));
                quests[i].CurrentProgress = stored.CurrentProgress;
                quests[i].IsClaimed = stored.IsClaimed;
                quests[i].SetDescriptionWasDisplayed(stored.HadDescriptionDisplayed());
            }
        }

        /// <summary>The stored current quest becomes the configured quest of its editor id, with its stored progress.</summary>
        private static void ParseDailyCollection(DailyQuestCollection collection, DailyQuestCollection stored)
        {
            // Copied first: GetCurrentQuest draws from the stored collection's empty pool when it holds no quest,
            // which clears its seen list.
            List<int> seen = new List<int>(stored.GetSeenEditorIds());
            DailyQuestData current = stored.GetCurrentQuest();
            collection.SetSeenEditorIds(seen);
            QuestData configured = current == null ? null : collection.GetQuestsList().Find(quest => quest.EditorId == current.GetQuestData().EditorId);
            if (configured != null)
            {
                QuestData quest = configured.Clone();
                quest.CurrentProgress = current.GetCurrentProgress();
                quest.IsClaimed = current.IsClaimed();
                collection.SetCurrentDailyQuest(new DailyQuestData(quest));
            }
        }
    }
}
