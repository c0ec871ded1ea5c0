// Loads the plugin once for the whole run, as example/ does, and plays the stand-in game.
using System;
using System.IO;
using System.Linq;
using BrainrotCards;
using BrainrotCards.Core;
using UnboundLib;
using UnboundLib.Utils;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrainrotCards.Tests
{
    public static class World
    {
        static World()
        {
            new GameObject("Main Camera").AddComponent<Camera>();
            new GameObject("Unbound").AddComponent<Unbound>();
            new GameObject("BrainrotCards").AddComponent<BrainrotPlugin>();
            Loop.Step();
        }

        public static Player P0 => PlayerManager.instance.players[0];
        public static Player P1 => PlayerManager.instance.players[1];

        /// <summary>A new game, its first point 0.1 s in.</summary>
        public static void Game(bool online = false)
        {
            GameFlow.StartGame(online);
            Run(0.1f);
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Loop.FrameTime); i++) Loop.Step();
        }

        public static CardInfo Card(string title) => CardManager.cards.Values.Select(c => c.cardInfo).Single(c => c.cardName == title);
        public static void Give(Player p, string title) => ModdingUtils.Utils.Cards.instance.AddCardToPlayer(p, Card(title), false, "", 0f, 0f, true);
        public static void Place(Player p, float x) => Warp.To(p, new Vector2(x, 0f));

        /// <summary>The damage that one bullet aimed at the target's middle did to it.</summary>
        public static float Hit(Player from, Player to)
        {
            float before = to.data.health;
            from.data.weaponHandler.gun.Attack(to.transform.position + Vector3.up);
            Run(0.6f);
            return before - to.data.health;
        }

        /// <summary>The loser dies, and the next point starts.</summary>
        public static void NextPoint(Player loser)
        {
            loser.data.healthHandler.CallTakeDamage(Vector2.up * 10000f, Vector2.zero);
            Run(1.1f);
        }

        /// <summary>What the plugin printed while the action ran.</summary>
        public static string Log(Action action)
        {
            TextWriter old = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try { action(); }
            finally { Console.SetOut(old); }
            return log.ToString();
        }
    }
}
