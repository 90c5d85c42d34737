/*
 * Stores campaign progress as a map from "chapter.mission" keys to integer values. The map is
 * packed as two arrays, one of keys and one of values, and rebuilt into a dictionary on read.
 * After reading, the next available mission is looked up. When that mission opens a chapter and
 * has no entry yet, its progress is recorded with a value of zero.
 */
namespace PlayerInfoParser
{
    using Sfs2X.Entities.Data;
    using System.Collections.Generic;

    public class CampaignProgressParser : SubParser
    {
        public const string PROGRESS_KEYS = "k";
        public const string PROGRESS_VALUES = "v";

        public override void Clear(ref User user)
        {
            user.CampaignProgress = new Dictionary<string, int>();
        }

        public override void LoadDefault(ref User user)
        {
            // Adds to the dictionary that Clear creates, so Clear must run first; Add throws if
            // "1.0" is already present.
            user.CampaignProgress.Add("1.0", 0);
        }

        public override void Pack(User user, ref SFSObject playerInfo)
        {
            List<string> keys;
            List<int> values;
            SplitDictionary<string, int>(user.CampaignProgress, out keys, out values);
            // Keys and values go under separate keys and are read back together in Parse, where
            // CreateDictionary joins them again.
            playerInfo.PutAndEncodeStringArray(GetCampaignProgressKeysSignature(), keys.ToArray());
            playerInfo.PutAndEncodeIntArray(GetCampaignProgressValuesSignature(), values.ToArray());
        }

        public override void Parse(SFSObject playerInfo, ref User user, int version)
        {
            List<string> keys = new List<string>(playerInfo.GetAndDecodeStringArray(GetCampaignProgressKeysSignature()));
            List<int> values = new List<int>(playerInfo.GetAndDecodeIntArray(GetCampaignProgressValuesSignature()));

            user.CampaignProgress = CreateDictionary<string, int>(keys, values);

            int chapterIndex, missionIndex;
            CampaignHelper.NextAvaliableMission(out chapterIndex, out missionIndex);
            // Builds the same key format as the default "1.0"; for example, chapter 2 and mission
            // 0 give "2.0".
            string nextMissionKey = chapterIndex + "." + missionIndex;
            // Only the first mission of a chapter is added here; a missing key for any later
            // mission is left alone.
            if (!user.CampaignProgress.ContainsKey(nextMissionKey) && missionIndex == 0)
                CampaignHelper.UpdateProgress(chapterIndex, missionIndex, 0, false);
        }

        private string GetCampaignProgressKeysSignature()
        {
            return Signature("p", "k");
        }

        private string GetCampaignProgressValuesSignature()
        {
            return Signature("p", "v");
        }
    }
}
