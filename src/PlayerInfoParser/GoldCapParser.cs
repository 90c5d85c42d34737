/*
 * Saves the gold-cap record as three encoded strings under GOLD_CAP keys and rebuilds it by
 * parsing those strings back.
 */
using Sfs2X.Entities.Data;
namespace PlayerInfoParser
{
    public class GoldCapParser : SubParser
    {
        public GoldCapParser() { }

        public override void Clear(ref User user)
        {
            user.goldCap = new UserGoldCap();
        }

        public override void LoadDefault(ref User user)
        {
            user.goldCap = new UserGoldCap();
        }

        public override void Pack(User user, ref SFSObject playerInfo)
        {
            playerInfo.PutAndEncodeString(Signature(GOLD_CAP, GOLD_CAP_EXPIRATION_TIME), user.goldCap.ExpirationTime);
            // Numbers and the flag go out through ToString, so Parse must turn them back with
            // int.Parse and bool.Parse; a bool is written as "True" or "False".
            playerInfo.PutAndEncodeString(Signature(GOLD_CAP, GOLD_CAP_GOLD_EARNED), user.goldCap.GoldEarned.ToString());
            playerInfo.PutAndEncodeString(Signature(GOLD_CAP, GOLD_CAP_GOLD_CAP_EXTENDED), user.goldCap.GoldCapExtended.ToString());
        }

        public override void Parse(SFSObject playerInfo, ref User user, int version)
        {
            // Fills the existing goldCap in place rather than making a new one, so that object
            // must already be set, as Clear and LoadDefault do.
            user.goldCap.ExpirationTime = playerInfo.GetAndDecodeString(Signature(GOLD_CAP, GOLD_CAP_EXPIRATION_TIME));
            user.goldCap.GoldEarned = int.Parse(playerInfo.GetAndDecodeString(Signature(GOLD_CAP, GOLD_CAP_GOLD_EARNED)));
            user.goldCap.GoldCapExtended = bool.Parse(playerInfo.GetAndDecodeString(Signature(GOLD_CAP, GOLD_CAP_GOLD_CAP_EXTENDED)));
        }

        /// <summary>Starts (or resumes) the main user's gold cap window once the profile is loaded.</summary>
        public override void AfterParsePlayerInfo(User user, bool isMainUser)
        {
            if (isMainUser)
            {
                user.goldCap.SetLimitedGoldExpirationTime(null);
            }
        }
    }
}
