/*
 * Moves forge state between a User and the flat SFSObject player record. Pack writes the bar count
 * and the claim, forge and melt cards under keys built by Signature from FORGE. Parse reads each
 * key back, falling back to 0 or null when a key is absent. Card decoding reads user.Faction, so
 * that field should hold its final value before Parse runs.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace PlayerInfoParser
{
    public class ForgeParser : SubParser
    {
        /// <summary>
        /// Resets only Bars and ForgeCardToClaim; CardToForge and CardsToMelt keep whatever values
        /// they had.
        /// </summary>
        public override void Clear(ref User user)
        {
            user.Bars = 0;
            user.ForgeCardToClaim = null;
        }

        public override void LoadDefault(ref User user)
        {
        }

        public override void Pack(User user, ref SFSObject playerInfo)
        {
            // Bars goes in as a plain int, while the three card keys below hold encoded uint
            // arrays built by the PlayerInfoHelper packers.
            playerInfo.PutInt(SubParser.Signature(FORGE, "b"), user.Bars);
            uint[] cardArr = PlayerInfoHelper.PackCard(user.ForgeCardToClaim);
            SFSExtender.PutAndEncodeIntArray(playerInfo, SubParser.Signature(FORGE, "c"), cardArr);
            uint[] cardArr2 = PlayerInfoHelper.PackCard(user.CardToForge);
            SFSExtender.PutAndEncodeIntArray(playerInfo, SubParser.Signature(FORGE, "f"), cardArr2);
            // A null CardsToMelt writes no key, and Parse reads that missing key back as null.
            if (user.CardsToMelt != null)
            {
                // ToArray gives PackCardList a snapshot, so the encoded array matches the list as
                // it stood at this call.
                uint[] cardArr3 = PlayerInfoHelper.PackCardList(user.CardsToMelt.ToArray(), false);
                SFSExtender.PutAndEncodeIntArray(playerInfo, SubParser.Signature(FORGE, "m"), cardArr3);
            }
        }

        public override void Parse(SFSObject playerInfo, ref User user)
        {
            // Each key is checked before reading, so a record with no forge data leaves the user
            // with zero bars and no cards instead of failing.
            if (playerInfo.ContainsKey(SubParser.Signature(FORGE, "b")))
            {
                user.Bars = playerInfo.GetInt(SubParser.Signature(FORGE, "b"));
            }
            else
            {
                user.Bars = 0;
            }
            if (playerInfo.ContainsKey(SubParser.Signature(FORGE, "c")))
            {
                user.ForgeCardToClaim = PlayerInfoHelper.UnpackCard(SFSExtender.GetAndDecodeIntArray(playerInfo, SubParser.Signature(FORGE, "c")), user.Faction);
            }
            else
            {
                user.ForgeCardToClaim = null;
            }
            if (playerInfo.ContainsKey(SubParser.Signature(FORGE, "f")))
            {
                user.CardToForge = PlayerInfoHelper.UnpackCard(SFSExtender.GetAndDecodeIntArray(playerInfo, SubParser.Signature(FORGE, "f")), user.Faction);
            }
            else
            {
                user.CardToForge = null;
            }
            if (playerInfo.ContainsKey(SubParser.Signature(FORGE, "m")))
            {
                // The unpacked cards are wrapped in a new List so CardsToMelt can be edited and
                // later packed again through ToArray.
                user.CardsToMelt = new List<CardData>(PlayerInfoHelper.UnpackCardList(SFSExtender.GetAndDecodeIntArray(playerInfo, SubParser.Signature(FORGE, "m")), user.Faction));
            }
            else
            {
                user.CardsToMelt = null;
            }
        }
    }
}
