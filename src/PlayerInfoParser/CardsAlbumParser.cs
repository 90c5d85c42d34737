/*
 * Saves and restores the card collection and the user's decks. Pack writes the album size and the
 * packed album, the chosen deck id and the deck count. It then writes each deck's name, card count
 * and packed cards under keys that include the deck's index. Parse reads the same keys back, using
 * the stored deck count to know how many indexed decks to read. It unpacks every card list with
 * the user's faction and a flag that is set for data saved before version 1. The private methods
 * build each key, so Pack and Parse use the same names.
 */
namespace PlayerInfoParser
{
    using System.Collections.Generic;
    using Sfs2X.Entities.Data;

    public class CardsAlbumParser : SubParser
    {
        public override void Clear(ref User user)
        {
            // Fresh lists, so nothing from a previous load remains before the next parse.
            user.CardsAlbum = new List<CardData>();
            user.Decks = new List<DeckData>();
        }

        /// <summary>
        /// A new player's album: the balance's CardsCountInDeck cards, the configuration's cards in turn, which are
        /// also the one deck, chosen.
        /// </summary>
        public override void LoadDefault(ref User user)
        {
            List<CardData> cards = new List<CardData>(CardsInterface.GetAllCards().Values);
            DeckData deck = new DeckData { Name = "Deck" };
            for (int i = 0; i < BalanceInterface.GetCurrentBalance().CardsCountInDeck && cards.Count > 0; i++)
            {
                CardData card = cards[i % cards.Count].Clone();
                user.CardsAlbum.Add(card);
                deck.Cards.Add(card);
            }
            user.Decks.Add(deck);
            user.ChosenDeckId = 0;
        }

        public override void Pack(User user, ref SFSObject playerInfo)
        {
            playerInfo.PutInt(GetCardsCountSignature(), user.CardsAlbum.Count);
            playerInfo.PutAndEncodeIntArray(GetCardsListSignature(), PlayerInfoHelper.PackCardList(user.CardsAlbum.ToArray(), false, false));
            playerInfo.PutInt(GetChosenDeckIdSignature(), user.ChosenDeckId);
            playerInfo.PutInt(GetDeckCountSignature(), user.Decks.Count);

            for (int i = 0; i < user.Decks.Count; ++i)
            {
                playerInfo.PutAndEncodeString(GetDeckNameSignature(i), user.Decks[i].Name);
                playerInfo.PutInt(GetDeckCardsCountSignature(i), user.Decks[i].Cards.Count);
                playerInfo.PutAndEncodeIntArray(GetDeckCardsSignature(i), PlayerInfoHelper.PackCardList(user.Decks[i].Cards.ToArray(), false, false));
            }
        }

        public override void Parse(SFSObject playerInfo, ref User user, int version)
        {
            var cardCount = playerInfo.GetInt(GetCardsCountSignature());
            // Passes user.Faction as it stands when this runs, along with true for data saved at a
            // version below 1.
            user.CardsAlbum = new List<CardData>(PlayerInfoHelper.UnpackCardList(playerInfo.GetAndDecodeIntArray(GetCardsListSignature()), user.Faction, version < 1));
            user.ChosenDeckId = playerInfo.GetInt(GetChosenDeckIdSignature());
            var deckCount = playerInfo.GetInt(GetDeckCountSignature());
            user.Decks = new List<DeckData>();

            // deckCount from the data decides how many indexed decks are read, so it must match
            // the number of decks Pack wrote.
            for (int i = 0; i < deckCount; ++i)
            {
                var deck = new DeckData();
                var cardDeckCount = playerInfo.GetInt(GetDeckCardsCountSignature(i));
                deck.Name = playerInfo.GetAndDecodeString(GetDeckNameSignature(i));
                deck.Cards = new List<CardData>(PlayerInfoHelper.UnpackCardList(playerInfo.GetAndDecodeIntArray(GetDeckCardsSignature(i)), user.Faction, version < 1));
                user.Decks.Add(deck);
            }
        }

        private string GetCardsCountSignature()
        {
            return Signature("k", "s");
        }

        private string GetCardsListSignature()
        {
            return Signature("k", "c");
        }

        private string GetSeenCardsSizeSignature()
        {
            return Signature("k", "v", "s");
        }

        private string GetSeenCardsSignature()
        {
            return Signature("k", "v");
        }

        private string GetDeckCountSignature()
        {
            return Signature("k", "d", "s");
        }

        private string GetDeckNameSignature(int deckIndex)
        {
            // Example: deck 2's name goes under Signature("k", "d", 2, "n"); the index keeps each
            // deck's fields apart.
            return Signature("k", "d", deckIndex, "n");
        }

        private string GetDeckCardsCountSignature(int deckIndex)
        {
            return Signature("k", "d", deckIndex, "s");
        }

        private string GetDeckCardsSignature(int deckIndex)
        {
            return Signature("k", "d", deckIndex, "c");
        }

        private string GetChosenDeckIdSignature()
        {
            return Signature("k", "d", "x");
        }
    }
}
