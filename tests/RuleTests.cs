/*
 * Exercises the core rules directly, without playing whole cards, using the World helpers and a
 * stub game-mode handler. The areas are DynMult's multiplier bookkeeping, the paths through
 * Damage.Modify, the guards and clamps in Net, Fight's round counts and seeded random numbers, the
 * puddle cap and lifetime, and BulletTagger's reflect count. Most tests begin with Game(), so
 * state such as Fight.RoundsLost starts fresh; the bullet test needs no game.
 */
using System.Linq;
using BrainrotCards.Core;
using BrainrotCards.Effects;
using UnboundLib.GameModes;
using UnboundLib.Networking;
using UnityEngine;
using Xunit;
using static BrainrotCards.Tests.World;

namespace BrainrotCards.Tests
{
    /// <summary>The rules the cards rest on: DynMult, Damage.Modify, Net's guards, Fight, puddles, bullet tags.</summary>
    public class RuleTests
    {
        /// <summary>
        /// A stub handler whose round winners are just the preset teams array; left unset, that
        /// array is null.
        /// </summary>
        private class Winners : IGameModeHandler
        {
            public int[] teams;
            public int[] GetRoundWinners() => teams;
        }

        [Fact]
        public void DynMultRepeatsNothingResetsAndForgetsAfterFullReset()
        {
            Game();
            float value = 10f;
            int writes = 0;
            var m = new DynMult(P0, () => value, v => { value = v; writes++; });
            m.Set(2f);
            // Repeating the same multiplier neither compounds nor writes again: 10 × 2 = 20, with
            // one write in total.
            m.Set(2f);
            Assert.Equal(20f, value);
            Assert.Equal(1, writes);
            m.Reset();
            Assert.Equal(10f, value);
            var speed = new DynMult(P0, () => P0.data.stats.movementSpeed, v => P0.data.stats.movementSpeed = v);
            speed.Set(2f);
            // After FullReset the second Set(2) must write again rather than be skipped as a
            // repeat, which is why movement speed ends at 2.
            P0.FullReset();
            speed.Set(2f);
            Assert.Equal(2f, P0.data.stats.movementSpeed);
        }

        [Fact]
        public void DamageModifyPaths()
        {
            Game();
            Give(P0, "Gator Bite");
            Give(P1, "Retirement Community");
            Place(P0, 6f);
            float Modify(Player attacker)
            {
                Vector2 damage = Vector2.right * 10f;
                Assert.True(Damage.Modify(P1.data.healthHandler, attacker, null, ref damage));
                return damage.magnitude;
            }
            // Without P0 as the attacker, the 10 damage becomes 7; with P0, and P0 placed by
            // Place(P0, 6f), it becomes 7 × 1.5 = 10.5 and P1 also gets a jump lock.
            Assert.Equal(7f, Modify(null), 3);
            Assert.Equal(7f, Modify(P1), 3);
            Assert.False(Status.Of(P1).JumpLocked);
            Assert.Equal(10.5f, Modify(P0), 3);
            Assert.True(Status.Of(P1).JumpLocked);
            // Bypass skips every modifier, so the damage stays at 10; the finally block clears it
            // so later calls are not affected.
            Damage.Bypass = true;
            try { Assert.Equal(10f, Modify(P0), 3); }
            finally { Damage.Bypass = false; }
            Vector2 zero = Vector2.zero;
            // Zero damage still returns true and stays zero.
            Assert.True(Damage.Modify(P1.data.healthHandler, P0, null, ref zero));
            Assert.Equal(Vector2.zero, zero);
            // Once P1 is blocking, the damage passes through unchanged at 10.
            P1.data.block.TryBlock();
            Assert.Equal(10f, Modify(P0), 3);
        }

        [Fact]
        public void NetGuardsAndClamps()
        {
            Game();
            // An undefined StatusKind and an RPC for the unknown player id 42 must both leave P1
            // with no Status component.
            Net.ApplyStatus(P1, (StatusKind)99, 1f);
            NetworkingManager.RPC(typeof(Net), "RPC_Status", 42, (int)StatusKind.Squash, 1f);
            Assert.Null(P1.GetComponent<Status>());
            Net.ApplyStatus(P1, StatusKind.Squash, 100f);
            // A 100 s squash is cut to about 5 s.
            Assert.InRange(Status.Of(P1).squashUntil - Time.time, 4.9f, 5.01f);
            // Both shoves use the same huge force. P1 at its starting spot gets no push, but after
            // Place(P1, −2f) the push is capped at a speed of 60.
            Net.Shove(P0.transform.position, 100f, 1e6f, 0);
            Assert.Equal(Vector2.zero, Velocity.Get(P1));
            Place(P1, -2f);
            Net.Shove(P0.transform.position, 100f, 1e6f, 0);
            Assert.Equal(60f, Velocity.Get(P1).magnitude, 2);
            P1.data.health = 10f;
            // Without Vine Boom this heal leaves health at 10; with the card it raises health from
            // 10 to 35.
            Net.Heal(P1, 1f);
            Assert.Equal(10f, P1.data.health);
            Give(P1, "Vine Boom");
            Net.Heal(P1, 1f);
            Assert.Equal(35f, P1.data.health, 2);
        }

        [Fact]
        public void FightCountsLostRoundsAndRollsTheSame()
        {
            Game();
            GameModeManager.RunHooks("RoundEnd", new Winners { teams = new[] { 1 } });
            // A null winners array counts as a lost round for every player, so player 0, who lost
            // both rounds, has 2 and player 1 has 1.
            GameModeManager.RunHooks("RoundEnd", new Winners());
            Assert.Equal(2, Fight.RoundsLost[0]);
            Assert.Equal(1, Fight.RoundsLost[1]);
            // The same player and seed always produce the same sequence, and a different player
            // gives a different one.
            Assert.Equal(Fight.Rng(P0, 5).Next(), Fight.Rng(P0, 5).Next());
            Assert.NotEqual(Fight.Rng(P0, 5).Next(), Fight.Rng(P1, 5).Next());
            // Calling Game() again empties the lost-round counts.
            Game();
            Assert.Empty(Fight.RoundsLost);
        }

        [Fact]
        public void PuddlesStopAtForty()
        {
            Game();
            // Of the 45 spawns only 40 puddles remain; they are all gone after 3.1 s, and a new
            // spawn works again after that.
            for (int i = 0; i < 45; i++) Puddle.Spawn(Vector2.zero, P0);
            Assert.Equal(40, Object.FindObjectsOfType<Puddle>().Length);
            Run(3.1f);
            Assert.Empty(Object.FindObjectsOfType<Puddle>());
            Puddle.Spawn(Vector2.zero, P0);
            Assert.Single(Object.FindObjectsOfType<Puddle>());
        }

        [Fact]
        public void BulletTaggerKeepsTheFirstReflectCount()
        {
            var bullet = new GameObject("Bullet");
            bullet.AddComponent<RayHitReflect>().reflects = 2;
            BulletTagger.Tag(bullet);
            bullet.GetComponent<RayHitReflect>().reflects--;
            // A second Tag call keeps the initialReflects of 2 recorded the first time, so Bounces
            // is 2 − 1 = 1.
            BulletTag tag = BulletTagger.Tag(bullet);
            Assert.Equal(2, tag.initialReflects);
            Assert.Equal(1, tag.Bounces);
            Object.Destroy(bullet);
        }
    }
}
