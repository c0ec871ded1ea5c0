/*
 * Defines the Florida-themed cards. Each one is tagged with CardTags.Florida, the same tag
 * TeamFlorida carries and the one TeamOhio's text says it targets. Each card returns title, text,
 * rarity and theme. Some change base stats in Setup, and some name an effect type for their
 * runtime behavior. The lines in GetStats are fixed text that must be kept in step with Setup by
 * hand, and a few describe behavior with no matching Setup or EffectType here.
 */
using System;
using BrainrotCards.Core;
using UnityEngine;

namespace BrainrotCards.Cards
{
    /// <summary>
    /// Florida Man has no Setup, so neither outcome of the coin flip changes base stats here. Both
    /// the buff and the explosion come from FloridaManEffect. The heads line is marked as a perk
    /// and the tails line as a drawback.
    /// </summary>
    public class FloridaMan : BrainrotCard
    {
        protected override string GetTitle() { return "Florida Man"; }
        protected override string GetDescription() { return "Every round is a new headline. Coin flip: +100% damage and +50% speed, OR you blow up at the start."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Rare; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.DestructiveRed; }
        /// <summary>
        /// This Florida tag is what TeamOhio's description refers to when it promises +25% damage
        /// against holders of Florida cards.
        /// </summary>
        protected override string[] Tags => new string[] { CardTags.Florida };
        protected override Type EffectType => typeof(Effects.FloridaManEffect);
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "+100% dmg, +50% speed", "Heads"), Stat(false, "Explode", "Tails") }; }
    }

    /// <summary>
    /// Gator Bite names no EffectType, and its Setup only slows bullets. The close-range bonus and
    /// the jump lock from the description are not set in this class.
    /// </summary>
    public class GatorBite : BrainrotCard
    {
        protected override string GetTitle() { return "Gator Bite"; }
        protected override string GetDescription() { return "Close-range hits bite 50% harder and death-roll the target: no jumping for 1.5 seconds."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Uncommon; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.NatureBrown; }
        protected override string[] Tags => new string[] { CardTags.Florida };
        protected override void Setup(CardInfo c, Gun gun, ApplyCardStats s, CharacterStatModifiers st, Block b)
        {
            // projectileSpeed 0.8 is the '-20%' bullet speed line.
            gun.projectileSpeed = 0.8f;
        }
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Close-range dmg", "+50%"), Stat(true, "No jump on hit", "1.5s"), Stat(false, "Bullet speed", "-20%") }; }
    }

    /// <summary>
    /// Rare card with no stat changes. Its drawback line, 'Hits you too', tells players that the
    /// gust handled by HurricaneEffect also pushes the holder.
    /// </summary>
    public class HurricaneSeason : BrainrotCard
    {
        protected override string GetTitle() { return "Hurricane Season"; }
        protected override string GetDescription() { return "Every 8 seconds a gust of wind shoves every player and every bullet the same way. Including you."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Rare; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.ColdBlue; }
        protected override string[] Tags => new string[] { CardTags.Florida };
        protected override Type EffectType => typeof(Effects.HurricaneEffect);
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Wind gust every", "8s"), Stat(false, "Hits you too", "Yes") }; }
    }

    public class BathSalts : BrainrotCard
    {
        protected override string GetTitle() { return "Bath Salts"; }
        protected override string GetDescription() { return "Don't ask. Your aim gets shaky, and getting hit makes you even faster for 3 seconds (stacks)."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Uncommon; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.MagicPink; }
        protected override string[] Tags => new string[] { CardTags.Florida };
        protected override Type EffectType => typeof(Effects.BathSaltsEffect);
        protected override void Setup(CardInfo c, Gun gun, ApplyCardStats s, CharacterStatModifiers st, Block b)
        {
            // Speed 1.8 is '+80%' and health 0.6 is '-40%'. attackSpeed 0.67 is shown as '+50%'
            // attack speed, since 1/0.67 is about 1.49, so the labels treat a lower attackSpeed as
            // faster firing. Spread 0.08 is the shaky aim from the description and has no stat
            // line of its own.
            st.movementSpeed = 1.8f;
            gun.attackSpeed = 0.67f;
            st.health = 0.6f;
            gun.spread = 0.08f;
        }
        protected override CardInfoStat[] GetStats()
        {
            // The stacking '+10%' speed on each hit, lasting 3 seconds, is not set in Setup;
            // EffectType names BathSaltsEffect for it.
            return new CardInfoStat[] { Stat(true, "Move speed", "+80%"), Stat(true, "Attack speed", "+50%"),
                Stat(true, "Speed when hit", "+10%"), Stat(false, "Health", "-40%") };
        }
    }

    public class PublixSub : BrainrotCard
    {
        protected override string GetTitle() { return "Publix Sub"; }
        protected override string GetDescription() { return "Each round starts with 2 seconds in the deli line: nobody can hurt you, but you can't shoot either."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Common; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.PoisonGreen; }
        protected override string[] Tags => new string[] { CardTags.Florida };
        protected override Type EffectType => typeof(Effects.PublixSubEffect);
        protected override void Setup(CardInfo c, Gun gun, ApplyCardStats s, CharacterStatModifiers st, Block b)
        {
            // Health 1.3 and damage 0.9 are the '+30%' and '-10%' lines. The two-second window
            // with no damage taken and no shooting belongs to PublixSubEffect.
            st.health = 1.3f;
            gun.damage = 0.9f;
        }
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Health", "+30%"), Stat(true, "Invincible at start", "2s"), Stat(false, "Damage", "-10%") }; }
    }

    public class RetirementCommunity : BrainrotCard
    {
        protected override string GetTitle() { return "Retirement Community"; }
        protected override string GetDescription() { return "Rocking chair mode: while you stand still you take 30% less damage."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Common; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.NatureBrown; }
        protected override string[] Tags => new string[] { CardTags.Florida };
        protected override void Setup(CardInfo c, Gun gun, ApplyCardStats s, CharacterStatModifiers st, Block b)
        {
            // Health 2, ammo 2 and speed 0.6 match '+100%', '+2' and '-40%' in GetStats. The card
            // names no EffectType, and the 30% cut while standing still is not set here.
            st.health = 2f;
            gun.ammo = 2;
            st.movementSpeed = 0.6f;
        }
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Health", "+100%"), Stat(true, "Ammo", "+2"),
            Stat(true, "Dmg when still", "-30%"), Stat(false, "Move speed", "-40%") }; }
    }

    /// <summary>
    /// Sunburn sets no stats and names no effect type. This class supplies only its text, Florida
    /// tag, rarity, theme and stat lines.
    /// </summary>
    public class Sunburn : BrainrotCard
    {
        protected override string GetTitle() { return "Sunburn"; }
        protected override string GetDescription() { return "Your hits leave the target burnt red for 3 seconds. Hitting a burnt target does 60% more damage."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Uncommon; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.FirepowerYellow; }
        protected override string[] Tags => new string[] { CardTags.Florida };
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Dmg on burnt", "+60%"), Stat(false, "Dmg on others", "-10%") }; }
    }
}
