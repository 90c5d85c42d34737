/*
 * Converts a user's starter-offer state to and from string entries in an SFSObject player record,
 * and resets it to a new UserStarterOffer on clear or default load. Pack writes five fields, each
 * under a key built from STARTER_OFFER plus a field constant. Parse reads the same five keys back,
 * so the two key lists must stay in step. After parsing, the main user's offer is initialized once
 * the current user's level reaches a configured threshold.
 */
namespace PlayerInfoParser
{
    using Sfs2X.Entities.Data;

    public class StarterOfferParser : SubParser
    {
        public override void AfterParsePlayerInfo(User user, bool isMainUser)
        {
            // The level is read from UserInterface.CurrentUser, not from the parsed user. The
            // threshold is the init_level attribute, with 3 passed as the fallback argument. Under
            // that value, a level-2 user is skipped.
            if (isMainUser && (UserInterface.CurrentUser.Level >= StarterPackResource.getIntAttribute("init_level", 3)))
            {
                user.starterOffer.InitializeStarterOffer();
            }
        }

        public override void Clear(ref User user)
        {
            user.starterOffer = new UserStarterOffer();
        }

        public override void LoadDefault(ref User user)
        {
            user.starterOffer = new UserStarterOffer();
        }

        public override void Pack(User user, ref SFSObject playerInfo)
        {
            SFSExtender.PutAndEncodeString(playerInfo, SubParser.Signature(new object[] { STARTER_OFFER, STARTER_OFFER_EXPIRATION_TIME }), user.starterOffer.ExpirationTime);
            // The booleans and the starting time are stored as text through ToString.
            SFSExtender.PutAndEncodeString(playerInfo, SubParser.Signature(new object[] { STARTER_OFFER, STARTER_OFFER_OFFER_INITIALIZED }), user.starterOffer.OfferInitialized.ToString());
            SFSExtender.PutAndEncodeString(playerInfo, SubParser.Signature(new object[] { STARTER_OFFER, STARTER_OFFER_OFFER_AVAILABLE }), user.starterOffer.OfferAvailable.ToString());
            SFSExtender.PutAndEncodeString(playerInfo, SubParser.Signature(new object[] { STARTER_OFFER, STARTER_OFFER_STARTING_TIME }), user.starterOffer.StartingTime.ToString());
            SFSExtender.PutAndEncodeString(playerInfo, SubParser.Signature(new object[] { STARTER_OFFER, STARTER_OFFER_OFFER_FINISHED }), user.starterOffer.OfferFinished.ToString());
        }

        /// <summary>
        /// Values are assigned into the existing user.starterOffer, so it must already be set.
        /// </summary>
        public override void Parse(SFSObject playerInfo, ref User user, int version)
        {
            user.starterOffer.ExpirationTime = SFSExtender.GetAndDecodeString(playerInfo, SubParser.Signature(new object[] { STARTER_OFFER, STARTER_OFFER_EXPIRATION_TIME }));
            // bool.Parse accepts the "True" or "False" text that ToString wrote in Pack. It throws
            // FormatException on any other string.
            user.starterOffer.OfferInitialized = bool.Parse(SFSExtender.GetAndDecodeString(playerInfo, SubParser.Signature(new object[] { STARTER_OFFER, STARTER_OFFER_OFFER_INITIALIZED })));
            user.starterOffer.OfferAvailable = bool.Parse(SFSExtender.GetAndDecodeString(playerInfo, SubParser.Signature(new object[] { STARTER_OFFER, STARTER_OFFER_OFFER_AVAILABLE })));
            user.starterOffer.StartingTime = SFSExtender.GetAndDecodeString(playerInfo, SubParser.Signature(new object[] { STARTER_OFFER, STARTER_OFFER_STARTING_TIME }));
            user.starterOffer.OfferFinished = bool.Parse(SFSExtender.GetAndDecodeString(playerInfo, SubParser.Signature(new object[] { STARTER_OFFER, STARTER_OFFER_OFFER_FINISHED })));
        }
    }
}
