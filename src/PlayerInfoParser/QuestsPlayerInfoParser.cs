namespace PlayerInfoParser
{
    using System;
    using System.Collections.Generic;
    using Sfs2X.Entities.Data;
    using Sfs2X.Util;

    /// <summary>
    /// The player's quests: Parse and LoadDefault give the user the configuration's quests (QuestsParser), and the
    /// stored state of each quest group (progress, claim, seen; QuestCollection.ToByteArrayOptimized) is read back
    /// onto them by position. The daily quests are DailyQuestPlayerInfoParser's.
    /// </summary>
    public class QuestsPlayerInfoParser : SubParser
    {
        public const string QUESTS = "qs";

        public override void LoadDefault(ref User user)
        {
            new QuestsParser().ParseQuests(MainParser.QuestsConfiguration);
        }

        public override void Pack(User user, ref SFSObject playerInfo)
        {
            foreach (QuestGroup group in Enum.GetValues(typeof(QuestGroup)))
            {
                QuestCollection collection = QuestInterface.GetQuestCollectionForQuestGroup(group, user);
                if (collection != null && !QuestInterface.IsDailyQuestsGroup(group))
                {
                    playerInfo.PutUtfString(Signature(QUESTS, (int)group), Convert.ToBase64String(collection.ToByteArrayOptimized().Bytes));
                }
            }
        }

        public override void Parse(SFSObject playerInfo, ref User user, int version)
        {
            Dictionary<QuestGroup, QuestCollection> collections = new QuestsParser().ParseQuests(MainParser.QuestsConfiguration);
            foreach (KeyValuePair<QuestGroup, QuestCollection> pair in collections)
            {
                string key = Signature(QUESTS, (int)pair.Key);
                if (!playerInfo.ContainsKey(key))
                {
                    continue;
                }
                ByteArray bytes = new ByteArray(Convert.FromBase64String(playerInfo.GetUtfString(key)));
                List<QuestData> quests = pair.Value.GetQuestsList();
                int count = bytes.ReadByte();
                for (int i = 0; i < count && i < quests.Count; i++)
                {
                    QuestData stored = QuestData.newFromByteArrayOptimized(new ByteArray(bytes.ReadBytes(bytes.ReadShort())));
                    quests[i].CurrentProgress = stored.CurrentProgress;
                    quests[i].IsClaimed = stored.IsClaimed;
                    quests[i].SetDescriptionWasDisplayed(stored.HadDescriptionDisplayed());
                }
            }
        }
    }
}
