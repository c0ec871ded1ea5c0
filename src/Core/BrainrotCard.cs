using UnityEngine;
using UnboundLib.Cards;

namespace BrainrotCards.Core
{
    /// <summary>
    /// Base class for a Brainrot Cards card. A card is a few lines: name, colours, description,
    /// rarity, and (if it has an ability) which MonoBehaviour effect it owns.
    ///
    /// The SAME card can be in a player's deck several times. On add the effect component is
    /// NOT re-added if the player already has one of that card; on remove it is destroyed only
    /// when the LAST copy goes.
    /// </summary>
    public abstract class BrainrotCard : CustomCard
    {
        /// <summary>
        /// Id is the class name, and Holder entries, CardTags keys and the string checks in Damage
        /// all use it, so renaming a card class changes its identity.
        /// </summary>
        public string Id => GetType().Name;

        /// <summary>MonoBehaviour attached while owned (null for passive cards). Shared between copies.</summary>
        protected virtual System.Type EffectType => null;

        /// <summary>Gameplay-logic tags, e.g. "CloseRange", "AbilityMove".</summary>
        protected virtual string[] Tags => System.Array.Empty<string>();

        public override string GetModName() => BrainrotPlugin.ModInitials;

        protected override GameObject GetCardArt() => null;

        /// <summary>Called at card build time. Set description etc. here.</summary>
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats,
            CharacterStatModifiers statModifiers, Block block)
        {
            // Tags are registered under Id before the subclass Setup runs.
            CardTags.Set(Id, Tags);
            Setup(cardInfo, gun, cardStats, statModifiers, block);
        }

        protected virtual void Setup(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats,
            CharacterStatModifiers statModifiers, Block block)
        { }

        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data,
            HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
            // The copy is recorded before the effect check and before Added, so Added already sees
            // the new copy in the holder.
            Holder.Of(player).Add(Id);
            Status.Of(player); // ensure the shared status/effects host exists
            // Only the first copy attaches the effect, and later copies share that one component.
            if (EffectType != null && player.GetComponent(EffectType) == null)
                player.gameObject.AddComponent(EffectType);
            Added(player, gun, gunAmmo, data);
        }

        public override void OnRemoveCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data,
            HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
            var h = Holder.Of(player);
            // Remove runs before the Has check, so the check sees only the copies that remain. The
            // effect is destroyed only when none are left, and Removed runs after that.
            h.Remove(Id);
            if (EffectType != null && !h.Has(Id))
            {
                var comp = player.GetComponent(EffectType);
                if (comp != null) Object.Destroy(comp);
            }
            Removed(player, gun, gunAmmo, data);
        }

        protected virtual void Added(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data) { }
        protected virtual void Removed(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data) { }

        protected static CardInfoStat Stat(bool positive, string stat, string amount)
            => new CardInfoStat { positive = positive, stat = stat, amount = amount, simepleAmount = CardInfoStat.SimpleAmount.notAssigned };
    }
}
