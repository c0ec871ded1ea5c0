/*
 * Gives both team cards one shared Added hook. It waits twenty frames, then collects the players
 * whose teamID differs from the holder's. It asks CurseManager to curse each of them with a card
 * whose name matches an entry in BrainrotCurse.All. Only curses that went through
 * BrainrotCurse.Register can therefore be dealt. The subclasses add only title, text, theme, tag
 * and stat lines.
 */
using System.Linq;
using BrainrotCards.Core;
using UnboundLib;
using UnityEngine;
using WillsWackyManagers.Utils;

namespace BrainrotCards.Cards
{
    // Team Ohio and Team Florida: shortly after the card is taken, every enemy
    // gets a Brainrot curse.
    public abstract class TeamCard : BrainrotCard
    {
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Rare; }

        protected override void Added(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data)
        {
            ExtensionMethods.ExecuteAfterFrames(Unbound.Instance, 20, () =>
            {
                // The list is built when the delayed callback runs, not when the card is added, so
                // it reflects the players present twenty frames later. Teammates, including the
                // holder, share its teamID and are skipped.
                var enemies = PlayerManager.instance.players.Where(p => p.teamID != player.teamID).ToList();
                foreach (var enemy in enemies)
                {
                    // With no registered curses, this return leaves the whole callback, so no
                    // enemy is cursed at all.
                    if (BrainrotCurse.All.Count == 0) { return; }
                    // The filter compares cardName, so any curse whose name matches a registered
                    // Brainrot curse counts.
                    CurseManager.instance.CursePlayer(enemy, null, (card, target) => BrainrotCurse.All.Any(c => c.cardName == card.cardName));
                }
            });
        }
    }

    public class TeamOhio : TeamCard
    {
        protected override string GetTitle() { return "Team Ohio"; }
        protected override string GetDescription() { return "Dale's squad. +25% damage against anyone holding a Florida card. Every enemy gets a Brainrot curse."; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.DestructiveRed; }
        protected override string[] Tags => new string[] { CardTags.Ohio };
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Dmg vs Florida", "+25%"), Stat(true, "Curse enemies", "Yes") }; }
    }
    public class TeamFlorida : TeamCard
    {
        protected override string GetTitle() { return "Team Florida"; }
        protected override string GetDescription() { return "Gator gang. +25% damage against anyone holding an Ohio card. Every enemy gets a Brainrot curse."; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.ColdBlue; }
        protected override string[] Tags => new string[] { CardTags.Florida };
        protected override CardInfoStat[] GetStats()
        { return new CardInfoStat[] { Stat(true, "Dmg vs Ohio", "+25%"), Stat(true, "Curse enemies", "Yes") }; }
    }
}
