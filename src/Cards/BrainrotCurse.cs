/*
 * Builds the Brainrot curses: an abstract base that turns every subclass into a CurseManager
 * curse, plus concrete curses whose runtime behavior comes from the effect types they name.
 * Register records a curse card in the static All list and hands it to CurseManager. TeamCard
 * later reads All to limit which curses it deals.
 */
using System.Collections.Generic;
using BrainrotCards.Core;
using ModdingUtils.Extensions;
using UnityEngine;
using WillsWackyManagers.Utils;

namespace BrainrotCards.Cards
{
    public abstract class BrainrotCurse : BrainrotCard
    {
        /// <summary>
        /// Shared by all curse classes and filled only through Register; TeamCard matches against
        /// it by cardName. Nothing here removes entries, so registering the same card twice lists
        /// it twice.
        /// </summary>
        public static readonly List<CardInfo> All = new List<CardInfo>();

        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Common; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CurseManager.CurseThemes.CorruptedRed; }

        /// <summary>
        /// Replaces the categories array outright, so any category set earlier is dropped and the
        /// card carries only the curse category. None of the subclasses override Setup, so each one
        /// gets this. The card is also flagged not reassignable in ModdingUtils' extra card data.
        /// </summary>
        protected override void Setup(CardInfo c, Gun gun, ApplyCardStats s, CharacterStatModifiers st, Block b)
        {
            c.categories = new[] { CurseManager.instance.curseCategory };
            c.GetAdditionalData().canBeReassigned = false;
        }

        public static void Register(CardInfo card)
        {
            // The card is added to All before CurseManager is called, so it stays in All even if
            // that call throws.
            All.Add(card);
            CurseManager.instance.RegisterCurse(card);
        }
    }

    public class CornMaze : BrainrotCurse
    {
        protected override string GetTitle() { return "Corn Maze"; }
        protected override string GetDescription() { return "Dale has been lost in here since 2019. You can only see a small circle around yourself."; }
        /// <summary>
        /// Curse tags are plain strings here, unlike the CardTags constants used by the Florida and
        /// team cards.
        /// </summary>
        protected override string[] Tags => new string[] { "OhioCurse" };
        protected override System.Type EffectType => typeof(Effects.CornMazeEffect);
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(false, "Vision", "Tiny") }; }
    }
    public class Humidity : BrainrotCurse
    {
        protected override string GetTitle() { return "Humidity"; }
        protected override string GetDescription() { return "It's not the heat. The longer the round goes, the slower you move and reload."; }
        protected override string[] Tags => new string[] { "FloridaCurse" };
        protected override System.Type EffectType => typeof(Effects.HumidityEffect);
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(false, "Speed over time", "-40%"), Stat(false, "Reload over time", "+40%") }; }
    }
    public class WindowsXP : BrainrotCurse
    {
        protected override string GetTitle() { return "Windows XP Shutdown"; }
        protected override string GetDescription() { return "(Not Responding). Every 15 seconds you freeze completely for 1 second."; }
        protected override System.Type EffectType => typeof(Effects.WindowsXPEffect);
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(false, "Freeze every 15s", "1s") }; }
    }
    public class LagSpike : BrainrotCurse
    {
        protected override string GetTitle() { return "Lag Spike"; }
        protected override string GetDescription() { return "Your wifi is from 2009. Every few seconds you snap back to where you were a second ago."; }
        protected override System.Type EffectType => typeof(Effects.LagSpikeEffect);
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(false, "Rubber-band", "6-10s") }; }
    }
    public class TouchGrass : BrainrotCurse
    {
        protected override string GetTitle() { return "Touch Grass"; }
        protected override string GetDescription() { return "Go outside. After 1 second in the air you lose 3% health every second until you land."; }
        protected override System.Type EffectType => typeof(Effects.TouchGrassEffect);
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(false, "Air damage", "3%/s") }; }
    }
}
