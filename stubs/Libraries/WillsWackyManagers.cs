// Plain stand-in for WillsWackyManagers (WillsWackyManagers.Utils), not that mod library: the curse
// manager's registry of curse cards and its cursing of a player.
using System;
using System.Collections.Generic;
using System.Linq;

namespace WillsWackyManagers.Utils
{
    public class CurseManager
    {
        public static class CurseThemes
        {
            public const CardThemeColor.CardThemeColorType CorruptedRed = (CardThemeColor.CardThemeColorType)100;
        }

        public static readonly CurseManager instance = new CurseManager();
        public readonly CardCategory curseCategory = new CardCategory { name = "Curse" };
        public readonly List<CardInfo> curses = new List<CardInfo>();

        public void RegisterCurse(CardInfo card) { curses.Add(card); }

        /// <summary>Gives the player one registered curse, picked at random among those the condition allows.</summary>
        public void CursePlayer(Player player, Action<CardInfo> callback, Func<CardInfo, Player, bool> condition)
        {
            CardInfo[] allowed = curses.Where(c => condition == null || condition(c, player)).ToArray();
            if (allowed.Length == 0) return;
            CardInfo curse = allowed[UnityEngine.Random.Range(0, allowed.Length)];
            ModdingUtils.Utils.Cards.instance.AddCardToPlayer(player, curse, false, "", 0f, 0f, true);
            callback?.Invoke(curse);
        }
    }
}
