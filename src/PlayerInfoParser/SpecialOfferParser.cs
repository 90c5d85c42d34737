/*
 * Saves the player's offer state into the SFSObject profile and restores it, as one SubParser
 * among the player-info parsers. Pack writes the expiration, start and last-expiration times as
 * encoded date strings, the starter-seen flag, the current offer id when there is one, and the
 * used offer ids. Parse reads the same keys back into user.SpecialOffer. Afterwards,
 * AfterParsePlayerInfo calls SetNextAvailableOffer for the main user only.
 */
using PlayerInfoParser;
using Sfs2X.Entities.Data;
using System.Collections.Generic;

namespace PlayerInfoParser
{

    public class SpecialOfferParser : SubParser
    {

        public SpecialOfferParser() { }
        public override void Clear(ref User user)
        {
            user.SpecialOffer = new UserSpecialOffer();
        }

        public override void LoadDefault(ref User user)
        {
            user.SpecialOffer = new UserSpecialOffer();
        }

        public override void Pack(User user, ref SFSObject playerInfo)
        {
            playerInfo.PutAndEncodeString(Signature(SPECIAL_OFFER, SPECIAL_OFFER_EXPIRATION_TIME), StringEncoder.EncodeDateTime(user.SpecialOffer.ExpirationTime));
            playerInfo.PutBool(Signature(SPECIAL_OFFER, SPECIAL_OFFER_STARTER_SEEN), user.SpecialOffer.IsStarterOfferSeen);
            playerInfo.PutAndEncodeString(Signature(SPECIAL_OFFER, SPECIAL_OFFER_START_TIME), StringEncoder.EncodeDateTime(user.SpecialOffer.StartTime));
            playerInfo.PutAndEncodeString(Signature(SPECIAL_OFFER, SPECIAL_OFFER_LAST_EXPIRATION_TIME), StringEncoder.EncodeDateTime(user.SpecialOffer.LastSpecialOfferExpirationTime));
            
            // The id key is written only when an offer is current, which is why Parse checks for
            // it before reading.
            if (user.SpecialOffer.GetCurrentSpecialOffer() != null)
            {
                playerInfo.PutInt(Signature(SPECIAL_OFFER, SPECIAL_OFFER_CURRENT_ID), user.SpecialOffer.GetCurrentSpecialOffer().Id);
            }

            playerInfo.PutAndEncodeIntArray(Signature(SPECIAL_OFFER, SPECIAL_OFFER_USED_OFFER_IDS), user.SpecialOffer.UsedOffersIds.ToArray());
        }

        /// <summary>
        /// Writes into the existing user.SpecialOffer, so that object must already exist, as Clear
        /// and LoadDefault create it. The three time keys and the used-ids key are read without a
        /// presence check.
        /// </summary>
        public override void Parse(SFSObject playerInfo, ref User user, int version)
        {
            user.SpecialOffer.ExpirationTime = StringEncoder.DecodeDateTime(playerInfo.GetAndDecodeString(Signature(SPECIAL_OFFER, SPECIAL_OFFER_EXPIRATION_TIME)));
            user.SpecialOffer.StartTime = StringEncoder.DecodeDateTime(playerInfo.GetAndDecodeString(Signature(SPECIAL_OFFER, SPECIAL_OFFER_START_TIME)));
            user.SpecialOffer.LastSpecialOfferExpirationTime = StringEncoder.DecodeDateTime(playerInfo.GetAndDecodeString(Signature(SPECIAL_OFFER, SPECIAL_OFFER_LAST_EXPIRATION_TIME)));
            
            if (playerInfo.ContainsKey(Signature(SPECIAL_OFFER, SPECIAL_OFFER_CURRENT_ID)))
            {
                user.SpecialOffer.SetSpecialOfferById(playerInfo.GetInt(Signature(SPECIAL_OFFER, SPECIAL_OFFER_CURRENT_ID)));
            }

            user.SpecialOffer.UsedOffersIds = new List<int>(playerInfo.GetAndDecodeIntArray(Signature(SPECIAL_OFFER, SPECIAL_OFFER_USED_OFFER_IDS)));

            // A true value under the STARTER_OFFER section marks the starter offer as seen,
            // whatever the SPECIAL_OFFER flag holds. bool.Parse throws on any string other than
            // true or false, case ignored.
            if (playerInfo.ContainsKey(Signature(STARTER_OFFER, STARTER_OFFER_OFFER_FINISHED)) &&
                bool.Parse(playerInfo.GetAndDecodeString(Signature(STARTER_OFFER, STARTER_OFFER_OFFER_FINISHED))))
            {
                user.SpecialOffer.IsStarterOfferSeen = true;
            }
            else
            {
                user.SpecialOffer.IsStarterOfferSeen = playerInfo.GetBool(Signature(SPECIAL_OFFER, SPECIAL_OFFER_STARTER_SEEN));
            }
        }

        public override void AfterParsePlayerInfo(User user, bool isMainUser)
        {
            if (isMainUser)
            {
                user.SpecialOffer.SetNextAvailableOffer();
            }
        }
    }
}
