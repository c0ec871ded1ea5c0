/*
 * Six Ohio-themed cards. Each is a BrainrotCard that only overrides the hooks the base class
 * declares: title, description, rarity, colour theme, a tag list holding CardTags.Ohio and the
 * stat lines drawn on the card. All but Lake Erie Fire also name the effect type that carries
 * their behaviour. Only Ohio Final Boss touches a stat directly, setting gun.reflects in Setup.
 * The other cards change nothing here, so their gameplay lives in their effect classes or, for
 * Lake Erie Fire, in code outside these classes.
 */
using System;
using BrainrotCards.Core;
using UnityEngine;

namespace BrainrotCards.Cards
{
    /// <summary>
    /// The bounce bonus is read in Damage.Modify from the bullet's tag. Setup gives the bounces.
    /// </summary>
    public class OhioFinalBoss : BrainrotCard
    {
        protected override string GetTitle() { return "Ohio Final Boss"; }
        protected override string GetDescription() { return "Only in Ohio do bullets get stronger off the walls: +25% damage for every bounce."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Rare; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.DestructiveRed; }
        /// <summary>
        /// A new array is built on every read, and every card in this file returns the same single
        /// Ohio tag.
        /// </summary>
        protected override string[] Tags => new string[] { CardTags.Ohio };
        protected override Type EffectType => typeof(Effects.OhioBossEffect);
        protected override void Setup(CardInfo c, Gun gun, ApplyCardStats s, CharacterStatModifiers st, Block b)
        {
            // Added to the bullet's wall bounces, hence "+2".
            gun.reflects = 2;
        }
        /// <summary>
        /// The first argument is true for the gains and false for the costs, as the x0.5 and -1%
        /// lines elsewhere in this file show. One bounce turns a 25-damage shot into 25 × 1.25 =
        /// 31.25, the figure the card test checks.
        /// </summary>
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Bounces", "+2"), Stat(true, "Dmg per bounce", "+25%") }; }
    }

    /// <summary>
    /// There is no Setup override, so the doubled and halved stats come only from the effect type
    /// below. In the card test, two of six gun and movement values read 2 and 0.5 after a point,
    /// and all six are back to 1 once the fight ends.
    /// </summary>
    public class OnlyInOhio : BrainrotCard
    {
        protected override string GetTitle() { return "Only in Ohio"; }
        protected override string GetDescription() { return "Anything can happen. Each round two random stats of yours go x2 and x0.5."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Uncommon; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.MagicPink; }
        protected override string[] Tags => new string[] { CardTags.Ohio };
        protected override Type EffectType => typeof(Effects.OnlyInOhioEffect);
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Random stat", "x2"), Stat(false, "Random stat", "x0.5") }; }
    }

    /// <summary>
    /// The cost is 1% of max health per jump, so at a max of 100 one jump leaves 99, as the card
    /// test expects.
    /// </summary>
    public class SkylineChili : BrainrotCard
    {
        protected override string GetTitle() { return "Skyline Chili"; }
        protected override string GetDescription() { return "Cincinnati's finest. Heartburn: every jump costs 1% of your max health."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Common; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.FirepowerYellow; }
        protected override string[] Tags => new string[] { CardTags.Ohio };
        protected override Type EffectType => typeof(Effects.SkylineChiliEffect);
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(false, "Health per jump", "-1%") }; }
    }

    /// <summary>
    /// The shove is listed as a gain and the 0.4 s hang as a cost. The test sees zero vertical
    /// speed 0.6 s after the jump and the holder grounded 0.8 s after that.
    /// </summary>
    public class CedarPoint : BrainrotCard
    {
        protected override string GetTitle() { return "Cedar Point"; }
        protected override string GetDescription() { return "Roller coaster capital. Your jump hangs at the top, then slams down and shoves everyone nearby."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Uncommon; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.TechWhite; }
        protected override string[] Tags => new string[] { CardTags.Ohio };
        protected override Type EffectType => typeof(Effects.CedarPointEffect);
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Landing slam shove", "Yes"), Stat(false, "Hang at the top", "0.4s") }; }
    }

    /// <summary>
    /// Passive: Patches.DoHitPostfix spawns the puddle when a bullet hits a wall.
    /// </summary>
    public class LakeErieFire : BrainrotCard
    {
        protected override string GetTitle() { return "Lake Erie Fire"; }
        protected override string GetDescription() { return "The lake caught fire once. Bullets that hit a wall leave a burning puddle for 3 seconds."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Uncommon; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.FirepowerYellow; }
        protected override string[] Tags => new string[] { CardTags.Ohio };
        /// <summary>
        /// Unlike every other card in this file, this one overrides no EffectType. At 6 damage per
        /// 0.5 s, two ticks cost 12, which is the drop from 100 to 88 the card test checks.
        /// </summary>
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Burning puddle", "3s"), Stat(true, "Burn damage", "6 / 0.5s") }; }
    }

    /// <summary>
    /// With one lost round, a 25-damage hit becomes 25 × 1.12 = 28.
    /// </summary>
    public class ClevelandSportsFan : BrainrotCard
    {
        protected override string GetTitle() { return "Cleveland Sports Fan"; }
        protected override string GetDescription() { return "Next year is our year. +12% damage for every round you have lost."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Common; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.DestructiveRed; }
        protected override string[] Tags => new string[] { CardTags.Ohio };
        protected override Type EffectType => typeof(Effects.ClevelandEffect);
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Dmg per round lost", "+12%") }; }
    }
}
