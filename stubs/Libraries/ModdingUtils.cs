// Plain stand-in for ModdingUtils (ModdingUtils.Utils, ModdingUtils.Extensions), not that mod
// library: giving and taking cards, and the per-card additional data.
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using UnboundLib.Cards;

namespace ModdingUtils.Utils
{
    public class Cards
    {
        public static readonly Cards instance = new Cards();

        /// <summary>The card goes into the player's cards, its template stats apply, then its OnAddCard runs.</summary>
        public void AddCardToPlayer(Player player, CardInfo card, bool reassign, string twoLetterCode, float forceDisplay, float forceDisplayDelay, bool addToCardBar)
        {
            CharacterData data = player.data;
            data.currentCards.Add(card);
            data.stats.Apply(card);
            Console.WriteLine($"[game] player {player.playerID} takes {card.cardName}");
            Gun gun = data.weaponHandler.gun;
            card.GetComponent<CustomCard>()?.OnAddCard(player, gun, gun.GetComponent<GunAmmo>(), data, data.healthHandler, player.GetComponent<Gravity>(), data.block, data.stats);
        }

        /// <summary>Empties the player's cards, resets the stats to base, then runs each card's OnRemoveCard.</summary>
        public void RemoveAllCardsFromPlayer(Player player, bool clearBar)
        {
            CharacterData data = player.data;
            CardInfo[] removed = data.currentCards.ToArray();
            data.currentCards.Clear();
            player.FullReset();
            Console.WriteLine($"[game] player {player.playerID} loses all cards");
            Gun gun = data.weaponHandler.gun;
            foreach (CardInfo card in removed)
                card.GetComponent<CustomCard>()?.OnRemoveCard(player, gun, gun.GetComponent<GunAmmo>(), data, data.healthHandler, player.GetComponent<Gravity>(), data.block, data.stats);
        }
    }
}

namespace ModdingUtils.Extensions
{
    public class CardInfoAdditionalData
    {
        public bool canBeReassigned = true;
    }

    public static class CardInfoExtension
    {
        private static readonly ConditionalWeakTable<CardInfo, CardInfoAdditionalData> data = new ConditionalWeakTable<CardInfo, CardInfoAdditionalData>();
        public static CardInfoAdditionalData GetAdditionalData(this CardInfo card) => data.GetOrCreateValue(card);
    }
}
