/*
 * Defines the general Brainrot cards as BrainrotCard subclasses. Each one returns its title,
 * description, rarity and theme. Some change base stats in Setup, some name an effect type for
 * runtime behavior, and each lists display lines in GetStats. Setup writes into the stat objects
 * it is handed, while GetStats returns fixed strings, so the two agree only when both are edited
 * together. Across these cards, the labels treat each numeric field as a multiplier of the base
 * value, except jumps and ammo, which are labelled as added counts.
 */
using System;
using BrainrotCards.Core;
using UnityEngine;

namespace BrainrotCards.Cards
{
    /// <summary>
    /// Setup here only trades health for speed. The on-turn flush-dash from the description is not
    /// set in Setup; EffectType points to SkibidiEffect for it.
    /// </summary>
    public class Skibidi : BrainrotCard
    {
        protected override string GetTitle() { return "Skibidi"; }
        protected override string GetDescription() { return "Turning around on the ground gives you a quick flush-dash. Dop dop yes yes."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Common; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.FirepowerYellow; }
        protected override Type EffectType => typeof(Effects.SkibidiEffect);
        protected override void Setup(CardInfo c, Gun gun, ApplyCardStats s, CharacterStatModifiers st, Block b)
        {
            // 1.6 is the '+60%' move-speed line and 0.7 the '-30%' health line in GetStats.
            st.movementSpeed = 1.6f;
            st.health = 0.7f;
        }
        /// <summary>
        /// These strings are display text only, so changing a value in Setup leaves the card text
        /// stale until this is edited too. Lines marked true are the perks and the false line is
        /// the drawback.
        /// </summary>
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Move speed", "+60%"), Stat(true, "Flush-dash", "on turn"), Stat(false, "Health", "-30%") }; }
    }

    /// <summary>
    /// Gigachad names no EffectType, and its Setup changes only health, size and speed. The
    /// close-range damage cut in its text and second stat line is not set anywhere in this class.
    /// </summary>
    public class Gigachad : BrainrotCard
    {
        protected override string GetTitle() { return "Gigachad"; }
        protected override string GetDescription() { return "Enemies close to you are too mogged to hit hard: they deal 20% less damage to you."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Uncommon; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.DefensiveBlue; }
        protected override void Setup(CardInfo c, Gun gun, ApplyCardStats s, CharacterStatModifiers st, Block b)
        {
            // Health 2 matches '+100%', size 1.3 matches '+30%' and speed 0.75 matches '-25%' in
            // GetStats.
            st.health = 2f;
            st.sizeMultiplier = 1.3f;
            st.movementSpeed = 0.75f;
        }
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Health", "+100%"), Stat(true, "Close dmg taken", "-20%"),
            Stat(false, "Size", "+30%"), Stat(false, "Move speed", "-25%") }; }
    }

    /// <summary>
    /// There is no Setup override, so taking the card changes no base stats. The per-hit growth and
    /// the reset each round are left to BigChungusEffect, named by EffectType.
    /// </summary>
    public class BigChungus : BrainrotCard
    {
        protected override string GetTitle() { return "Big Chungus"; }
        protected override string GetDescription() { return "Every hit you take this round makes you bigger and beefier. Resets each round."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Uncommon; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.NatureBrown; }
        protected override Type EffectType => typeof(Effects.BigChungusEffect);
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Max HP per hit", "+6%"), Stat(false, "Size per hit", "+6%") }; }
    }

    public class Doge : BrainrotCard
    {
        protected override string GetTitle() { return "Doge"; }
        protected override string GetDescription() { return "much jump. very wow. Every mid-air jump shoves away anyone near you."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Common; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.FirepowerYellow; }
        protected override Type EffectType => typeof(Effects.DogeEffect);
        protected override void Setup(CardInfo c, Gun gun, ApplyCardStats s, CharacterStatModifiers st, Block b)
        {
            // numberOfJumps is set to 2 and labelled '+2', so the label reads it as extra jumps
            // rather than a total. Damage 0.85 is the '-15%' line.
            st.numberOfJumps = 2;
            gun.damage = 0.85f;
        }
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Jumps", "+2"), Stat(true, "Air-jump shove", "Yes"), Stat(false, "Damage", "-15%") }; }
    }

    public class SigmaGrindset : BrainrotCard
    {
        protected override string GetTitle() { return "Sigma Grindset"; }
        protected override string GetDescription() { return "Sigmas don't block. +3% damage for every second you go without blocking (max +45%)."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Uncommon; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.TechWhite; }
        protected override Type EffectType => typeof(Effects.SigmaEffect);
        protected override void Setup(CardInfo c, Gun gun, ApplyCardStats s, CharacterStatModifiers st, Block b)
        {
            // Ammo 3 is shown as '+3', and the block cooldown multiplier 1.2 is shown as the
            // '+20%' drawback. The damage ramp, capped at +45% (fifteen seconds at 3%), is left to
            // SigmaEffect.
            gun.ammo = 3;
            b.cdMultiplier = 1.2f;
        }
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Ammo", "+3"), Stat(true, "Dmg if not blocking", "+3%/s"), Stat(false, "Block cooldown", "+20%") }; }
    }

    public class LeeroyJenkins : BrainrotCard
    {
        protected override string GetTitle() { return "Leeroy Jenkins"; }
        protected override string GetDescription() { return "At least you have chicken. The first 3 seconds of every round you're way faster and hit way harder."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Common; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.DestructiveRed; }
        protected override Type EffectType => typeof(Effects.LeeroyEffect);
        protected override void Setup(CardInfo c, Gun gun, ApplyCardStats s, CharacterStatModifiers st, Block b)
        {
            // Only the health cut is permanent. The three-second speed and damage burst in the
            // first two stat lines is left to LeeroyEffect.
            st.health = 0.8f;
        }
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Speed (first 3s)", "+100%"), Stat(true, "Damage (first 3s)", "+60%"), Stat(false, "Health", "-20%") }; }
    }

    public class Rickroll : BrainrotCard
    {
        protected override string GetTitle() { return "Rickroll"; }
        protected override string GetDescription() { return "Never gonna let you down. Blocking a bullet sends its damage straight back to whoever shot it."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Rare; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.MagicPink; }
        protected override Type EffectType => typeof(Effects.RickrollEffect);
        protected override void Setup(CardInfo c, Gun gun, ApplyCardStats s, CharacterStatModifiers st, Block b)
        {
            // The block cooldown multiplier 1.25 is the '+25%' drawback. Sending blocked damage
            // back to the shooter is left to RickrollEffect.
            b.cdMultiplier = 1.25f;
        }
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Blocked dmg returned", "100%"), Stat(false, "Block cooldown", "+25%") }; }
    }

    public class CartoonBonk : BrainrotCard
    {
        protected override string GetTitle() { return "Cartoon Bonk"; }
        protected override string GetDescription() { return "Your first hit each round squashes the target flat like a cartoon for 3 seconds."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Uncommon; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.FirepowerYellow; }
        protected override Type EffectType => typeof(Effects.CartoonBonkEffect);
        protected override void Setup(CardInfo c, Gun gun, ApplyCardStats s, CharacterStatModifiers st, Block b)
        {
            // attackSpeed 1.1 is labelled '-10%' attack speed, so the labels treat a larger
            // attackSpeed as slower firing. 1/1.1 is about 0.91 of the base rate.
            gun.attackSpeed = 1.1f;
        }
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Squash on 1st hit", "3s"), Stat(false, "Attack speed", "-10%") }; }
    }

    /// <summary>
    /// Vine Boom declares neither Setup nor EffectType, so this class supplies only its text,
    /// rarity, theme and stat lines.
    /// </summary>
    public class VineBoom : BrainrotCard
    {
        protected override string GetTitle() { return "Vine Boom"; }
        protected override string GetDescription() { return "*VINE BOOM* Getting a kill blasts everyone away from you and heals you 25%."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Uncommon; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.DestructiveRed; }
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Boom on kill", "Yes"), Stat(true, "Heal on kill", "+25%") }; }
    }

    public class EmotionalDamage : BrainrotCard
    {
        protected override string GetTitle() { return "Emotional Damage"; }
        protected override string GetDescription() { return "Every hit roasts the target: they deal 6% less damage for the rest of the round (max -36%)."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Uncommon; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.ColdBlue; }
        protected override void Setup(CardInfo c, Gun gun, ApplyCardStats s, CharacterStatModifiers st, Block b)
        {
            // Damage 0.9 is the '-10%' drawback. The -36% cap in the description equals six hits
            // at 6% each.
            gun.damage = 0.9f;
        }
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Target dmg per hit", "-6%"), Stat(false, "Damage", "-10%") }; }
    }

    public class Mitochondria : BrainrotCard
    {
        protected override string GetTitle() { return "Mitochondria"; }
        protected override string GetDescription() { return "The powerhouse of the cell. Every second you don't shoot stores energy: +20% damage on your next shot, up to +100%."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Uncommon; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.PoisonGreen; }
        protected override Type EffectType => typeof(Effects.MitochondriaEffect);
        protected override void Setup(CardInfo c, Gun gun, ApplyCardStats s, CharacterStatModifiers st, Block b)
        {
            // Same '-10%' attack-speed trade as Cartoon Bonk.
            gun.attackSpeed = 1.1f;
        }
        /// <summary>
        /// At +20% per idle second, the +100% cap is reached after five seconds without shooting (5
        /// x 20 = 100).
        /// </summary>
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Max stored dmg", "+100%"), Stat(false, "Attack speed", "-10%") }; }
    }

    /// <summary>
    /// Passive: Patches.OnDeath grows the holder's max ammo and max health on each death.
    /// </summary>
    public class FreeRealEstate : BrainrotCard
    {
        protected override string GetTitle() { return "Free Real Estate"; }
        protected override string GetDescription() { return "It's free real estate. Every time you die you keep +1 max ammo and +5% max health."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Uncommon; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.NatureBrown; }
        /// <summary>
        /// The labels state growth per death, so by them a holder who has died three times keeps +3
        /// max ammo.
        /// </summary>
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Ammo per death", "+1"), Stat(true, "Max HP per death", "+5%") }; }
    }

    /// <summary>
    /// Passive: Damage.Modify puts the target in Inverted on each hit.
    /// </summary>
    public class Ligma : BrainrotCard
    {
        protected override string GetTitle() { return "Ligma"; }
        protected override string GetDescription() { return "What's ligma? Every hit swaps the target's left and right for 1.5 seconds."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Uncommon; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.MagicPink; }
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Reversed controls on hit", "1.5s") }; }
    }

    public class EmergencyMeeting : BrainrotCard
    {
        protected override string GetTitle() { return "Emergency Meeting"; }
        protected override string GetDescription() { return "Red is sus. Dropping below 25% health calls a meeting once per round: everyone goes back to spawn and you heal 30%."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Rare; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.DestructiveRed; }
        /// <summary>
        /// The 25% threshold, the once-per-round limit and the 30% heal appear here only as text.
        /// EmergencyMeetingEffect, named by EffectType, is the type tied to the trigger.
        /// </summary>
        protected override Type EffectType => typeof(Effects.EmergencyMeetingEffect);
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Meeting below", "25% HP"), Stat(true, "Heal on meeting", "+30%") }; }
    }

    /// <summary>
    /// This card has only a drawback line and no Setup, so taking it changes no base stats. The
    /// 30-second death is left to SpeedrunEffect.
    /// </summary>
    public class SpeedrunAny : BrainrotCard
    {
        protected override string GetTitle() { return "Speedrun Any%"; }
        protected override string GetDescription() { return "Reset if no WR pace. If you are still alive 30 seconds into a round, you die."; }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Common; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.TechWhite; }
        protected override Type EffectType => typeof(Effects.SpeedrunEffect);
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(false, "Die after", "30s") }; }
    }
}
