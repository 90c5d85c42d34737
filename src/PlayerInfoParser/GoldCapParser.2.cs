/*
 * Stores the gold cap as three encoded strings in the player record and restores them into the
 * user's existing UserGoldCap. Clear and LoadDefault both replace it with a fresh UserGoldCap.
 */
using Sfs2X.Entities.Data;

namespace PlayerInfoParser
{
    public class GoldCapParser : SubParser
    {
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
            SFSExtender.PutAndEncodeString(playerInfo, SubParser.Signature(GOLD_CAP, GOLD_CAP_EXPIRATION_TIME), user.goldCap.ExpirationTime);
            SFSExtender.PutAndEncodeString(playerInfo, SubParser.Signature(GOLD_CAP, GOLD_CAP_GOLD_EARNED), user.goldCap.GoldEarned.ToString());
            SFSExtender.PutAndEncodeString(playerInfo, SubParser.Signature(GOLD_CAP, GOLD_CAP_GOLD_CAP_EXTENDED), user.goldCap.GoldCapExtended.ToString());
        }

        /// <summary>
        /// No key is checked for presence here, and values are assigned into the current goldCap
        /// object, so Clear or LoadDefault must have set one first.
        /// </summary>
        public override void Parse(SFSObject playerInfo, ref User user)
        {
            user.goldCap.ExpirationTime = SFSExtender.GetAndDecodeString(playerInfo, SubParser.Signature(GOLD_CAP, GOLD_CAP_EXPIRATION_TIME));
            user.goldCap.GoldEarned = int.Parse(SFSExtender.GetAndDecodeString(playerInfo, SubParser.Signature(GOLD_CAP, GOLD_CAP_GOLD_EARNED)));
            // In Pack, ToString on a bool yields True or False, which bool.Parse accepts back.
            user.goldCap.GoldCapExtended = bool.Parse(SFSExtender.GetAndDecodeString(playerInfo, SubParser.Signature(GOLD_CAP, GOLD_CAP_GOLD_CAP_EXTENDED)));
        }
    }
}
