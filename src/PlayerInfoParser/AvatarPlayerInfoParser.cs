/*
 * Saves and restores the ids of the avatars a user owns, writing a count and the id array under
 * keys built from AVATAR_LIST. After reading, every faction's default avatar is added so it is
 * always owned. A user with no chosen faction gets the None faction's default as the current
 * avatar. Timestamps are then loaded through the shared helper for the main user, or through a new
 * helper for anyone else.
 */
namespace PlayerInfoParser
{
    using System.Collections.Generic;
    using Sfs2X.Entities.Data;

    public class AvatarPlayerInfoParser : SubParser
    {
        public const string AVATAR_LIST = "a";
        public const int BitsPerAvatar = 32;

        public override void LoadDefault(ref User user)
        {
        }

        public override void Pack(User user, ref SFSObject playerInfo)
        {
            playerInfo.PutInt(Signature(AVATAR_LIST, "s"), user.OwnedAvatars.Count);
            playerInfo.PutAndEncodeIntArray(Signature(AVATAR_LIST, "a"), user.OwnedAvatars.ToArray());
        }

        public override void Parse(SFSObject playerInfo, ref User user, int version)
        {
            var avatarCount = playerInfo.GetInt(Signature(AVATAR_LIST, "s"));
            user.OwnedAvatars = new List<int>(playerInfo.GetAndDecodeIntArray(Signature(AVATAR_LIST, "a")));
            // Runs after the list is replaced, so the defaults are added to the freshly read data.
            SetDefaultAvatars(user);
        }

        public override void AfterParsePlayerInfo(User user, bool isMainUser)
        {
            if (isMainUser)
            {
                TimestampManager.Instance.Helper.Load(user, true);
            }
            else
            {
                var timestampHelper = new TimestampHelper(SmartfoxScheduler.Instance);
                timestampHelper.Load(user, false);
            }
        }

        private void SetDefaultAvatars(User user)
        {
            foreach (CardFraction val in System.Enum.GetValues(typeof(CardFraction)))
            {
                int avatarId = AvatarHelper.GetDefaultAvatarIdForFaction(val);
                // Skips a -1 id, and the Contains check keeps repeated parses from adding the same
                // id twice.
                if (avatarId != -1 && !user.OwnedAvatars.Contains(avatarId))
                {
                    user.OwnedAvatars.Add(avatarId);
                }

                if (val == CardFraction.None && !user.FUF_Status.WasFactionChoosen && user.Faction == CardFraction.None && avatarId != -1)
                {
                    user.AvatarID = avatarId;
                }
            }
        }
    }
}
