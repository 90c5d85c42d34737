/*
 * Converts a user's forge state between the User object and the player-info SFSObject, using keys
 * built by Signature from FORGE and a one-letter suffix. Pack always writes the bar count and both
 * single cards, and it writes the melt list only when that list exists. Parse reads each key back
 * and uses zero or null when a key is absent.
 */
using Sfs2X.Entities.Data;
using System.Collections.Generic;
namespace PlayerInfoParser
{
    public class ForgeParser : SubParser
    {
        public ForgeParser() { }

        /// <summary>
        /// Resets only the bars and the card to claim; CardToForge and CardsToMelt keep their
        /// values.
        /// </summary>
        public override void Clear(ref User user)
        {
            user.Bars = 0;
            user.ForgeCardToClaim = null;
        }

        public override void LoadDefault(ref User user)
        {
            //no defaults
        }

        public override void Pack(User user, ref SFSObject playerInfo)
        {
            playerInfo.PutInt(Signature(FORGE, "b"), user.Bars);
            playerInfo.PutAndEncodeIntArray(Signature(FORGE, "c"), PlayerInfoHelper.PackCard(user.ForgeCardToClaim));
            playerInfo.PutAndEncodeIntArray(Signature(FORGE, "f"), PlayerInfoHelper.PackCard(user.CardToForge));
            // A null list writes no key, and Parse reads that missing key back as null.
            if (user.CardsToMelt != null)
                playerInfo.PutAndEncodeIntArray(Signature(FORGE, "m"), PlayerInfoHelper.PackCardList(user.CardsToMelt.ToArray(), false, false));
        }

        public override void Parse(SFSObject playerInfo, ref User user, int version)
        {
            if (playerInfo.ContainsKey(Signature(FORGE, "b")))
                user.Bars = playerInfo.GetInt(Signature(FORGE, "b"));
            else
                user.Bars = 0;

            if (playerInfo.ContainsKey(Signature(FORGE, "c")))
                user.ForgeCardToClaim = PlayerInfoHelper.UnpackCard(playerInfo.GetAndDecodeIntArray(Signature(FORGE, "c")), user.Faction);
            else
                user.ForgeCardToClaim = null;

            if (playerInfo.ContainsKey(Signature(FORGE, "f")))
                user.CardToForge = PlayerInfoHelper.UnpackCard(playerInfo.GetAndDecodeIntArray(Signature(FORGE, "f")), user.Faction);
            else
                user.CardToForge = null;
            // The last argument is true only for data versions below 1, for example version 0.
            if (playerInfo.ContainsKey(Signature(FORGE, "m")))
                user.CardsToMelt = new List<CardData>(PlayerInfoHelper.UnpackCardList(playerInfo.GetAndDecodeIntArray(Signature(FORGE, "m")), user.Faction, (version < 1)));
            else
                user.CardsToMelt = null;
        }
    }
}
