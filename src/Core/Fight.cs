/*
 * Tracks fight state from four UnboundLib game-mode hooks, attached once by Register at plugin
 * start. GameStart resets the point counter and the round-loss table. Each PointStart increments
 * the counter, stamps the start time, marks the fight active and raises Started. PointEnd clears
 * Active and raises Ended. RoundEnd records a loss for each player whose team did not win. Event
 * subscribers are called one by one, so a throwing handler cannot block the others.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnboundLib.GameModes;

namespace BrainrotCards.Core
{
    /// <summary>
    /// Fight tracking through the game-mode hooks: a counter per point, the fight timer,
    /// and the rounds lost per player.
    /// </summary>
    public static class Fight
    {
        /// <summary>
        /// Starts at 1 for the first point after each game start. It seeds Rng so peers derive the
        /// same rolls.
        /// </summary>
        public static int Counter { get; private set; }

        // Rounds lost so far per player id. Updated in OnRoundEnd from the round winners.
        public static readonly Dictionary<int, int> RoundsLost = new Dictionary<int, int>();
        public static bool Active { get; private set; }
        /// <summary>
        /// Starting at -9999 makes Elapsed huge before the first point, so checks like Damage's
        /// Elapsed &lt; 3 are false outside a fight.
        /// </summary>
        public static float StartTime { get; private set; } = -9999f;
        public static float Elapsed => Time.time - StartTime;

        public static event Action Started;
        public static event Action Ended;

        /// <summary>Per player, point, card: the same roll in every peer's simulation.</summary>
        public static System.Random Rng(Player p, int salt)
            => new System.Random(Counter * 7919 + p.playerID * 104729 + salt * 31 + 17);

        internal static void Register()
        {
            GameModeManager.AddHook("GameStart", OnGameStart);
            GameModeManager.AddHook("PointStart", OnPointStart);
            GameModeManager.AddHook("PointEnd", OnPointEnd);
            GameModeManager.AddHook("RoundEnd", OnRoundEnd);
        }

        static IEnumerator OnGameStart(IGameModeHandler gm)
        {
            Counter = 0;
            RoundsLost.Clear();
            yield break;
        }

        static IEnumerator OnPointStart(IGameModeHandler gm)
        {
            Counter++;
            StartTime = Time.time;
            Active = true;
            DevTools.Log($"fight {Counter} started");
            SafeInvoke(Started);
            yield break;
        }

        static IEnumerator OnPointEnd(IGameModeHandler gm)
        {
            Active = false;
            SafeInvoke(Ended);
            yield break;
        }

        static IEnumerator OnRoundEnd(IGameModeHandler gm)
        {
            Active = false;
            // A null winner list becomes empty, and then every player is counted as losing.
            int[] winners = gm.GetRoundWinners() ?? new int[0];
            foreach (var p in PlayerManager.instance.players)
                if (!winners.Contains(p.teamID))
                {
                    // A missing entry leaves n at 0, so a first loss stores 1.
                    RoundsLost.TryGetValue(p.playerID, out int n);
                    RoundsLost[p.playerID] = n + 1;
                }
            yield break;
        }

        static void SafeInvoke(Action a)
        {
            if (a == null) return;
            // Each handler gets its own try, so one exception is logged and later subscribers
            // still run.
            foreach (Action h in a.GetInvocationList())
            {
                try { h(); }
                catch (Exception ex) { BrainrotPlugin.Log.LogError(ex); }
            }
        }
    }
}
