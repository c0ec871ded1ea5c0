/*
 * One xUnit fact per card. Each fact starts a fresh game with Game() and hands over the card by
 * its title with Give. Only then does it drive frames, one at a time with Loop.Step or for a span
 * of seconds with Run, before checking stats, health, velocity or objects on screen. Expected
 * numbers are built from the 25 an unmodified Hit returns and from health of 100, so changing a
 * card's figures means changing the matching numbers here. Assert.Equal's third argument is the
 * number of decimal places compared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrainrotCards.Cards;
using BrainrotCards.Core;
using BrainrotCards.Effects;
using UnityEngine;
using Xunit;
using static BrainrotCards.Tests.World;

namespace BrainrotCards.Tests
{
    /// <summary>One test a card: the card taken as the game's card choice gives it, then played.</summary>
    public class CardTests
    {
        [Fact]
        public void SkibidiTurnOnTheGroundDashes()
        {
            Game();
            Give(P0, "Skibidi");
            P0.data.input.move = 1f;
            Run(0.3f);
            P0.data.input.move = -1f;
            // One frame after the input reverses, the x velocity must already be below 0.
            Loop.Step();
            Assert.True(Velocity.Get(P0).x < 0f);
        }

        [Fact]
        public void GigachadTakesLessOnlyFromCloseRange()
        {
            Game();
            Give(P1, "Gigachad");
            Assert.Equal(25f, Hit(P0, P1), 2);
            Place(P0, 6f);
            // After Place(P0, 6f) the same hit returns 20, which is 25 × 0.8.
            Assert.Equal(20f, Hit(P0, P1), 2);
        }

        [Fact]
        public void BigChungusGrowsWithHitsAndResetsNextFight()
        {
            Game();
            Give(P1, "Big Chungus");
            Hit(P0, P1);
            // One hit scales size by 1.06 and max health with it, from 100 to 106. NextPoint then
            // puts both back to 1 and 100.
            Assert.Equal(1.06f, P1.data.stats.sizeMultiplier, 3);
            Assert.Equal(106f, P1.data.maxHealth, 2);
            NextPoint(P0);
            Assert.Equal(1f, P1.data.stats.sizeMultiplier, 3);
            Assert.Equal(100f, P1.data.maxHealth, 2);
        }

        [Fact]
        public void DogeMidAirJumpShovesNearbyEnemy()
        {
            Game();
            Give(P0, "Doge");
            Place(P1, -8f);
            Loop.Step();
            // This first Jump comes one step after the start, and P1's x velocity must stay 0. The
            // second Jump, 0.2 s later, must push it above 10.
            P0.data.jump.Jump();
            Assert.Equal(0f, Velocity.Get(P1).x);
            Run(0.2f);
            P0.data.jump.Jump();
            Assert.True(Velocity.Get(P1).x > 10f);
        }

        [Fact]
        public void SigmaGrindsetGrowsUntilABlock()
        {
            Game();
            Give(P0, "Sigma Grindset");
            Run(10f);
            // After ten seconds without a block the hit must exceed 32, which is more than 25 ×
            // 1.28, and one TryBlock must bring it back under 26.
            Assert.True(Hit(P0, P1) > 32f);
            P0.data.block.TryBlock();
            Assert.True(Hit(P0, P1) < 26f);
        }

        [Fact]
        public void LeeroyJenkinsOnlyInTheFirstThreeSeconds()
        {
            Game();
            Give(P0, "Leeroy Jenkins");
            Loop.Step();
            // In the first frames speed is doubled and a hit gives 40, which is 25 × 1.6. After 3
            // s more, both are back to 1 and 25.
            Assert.Equal(2f, P0.data.stats.movementSpeed, 3);
            Assert.Equal(40f, Hit(P0, P1), 2);
            Run(3f);
            Assert.Equal(1f, P0.data.stats.movementSpeed, 3);
            Assert.Equal(25f, Hit(P0, P1), 2);
        }

        [Fact]
        public void RickrollSendsBlockedDamageToTheShooter()
        {
            Game();
            Give(P1, "Rickroll");
            Place(P0, 2f);
            P1.data.block.TryBlock();
            P0.data.weaponHandler.gun.Attack(P1.transform.position + Vector3.up);
            // 0.3 s lets the shot arrive. The blocked 25 leaves P1 at 100 and takes P0 from 100 to
            // 75.
            Run(0.3f);
            Assert.Equal(100f, P1.data.health);
            Assert.Equal(75f, P0.data.health, 2);
        }

        [Fact]
        public void CartoonBonkSquashesOnlyTheFirstHit()
        {
            Game();
            Give(P0, "Cartoon Bonk");
            Hit(P0, P1);
            Assert.True(Status.Of(P1).Squashed);
            Run(3f);
            Hit(P0, P1);
            Assert.False(Status.Of(P1).Squashed);
        }

        [Fact]
        public void VineBoomKillHealsTheKiller()
        {
            Game();
            Give(P0, "Vine Boom");
            P0.data.health = 50f;
            P1.data.health = 10f;
            Hit(P0, P1);
            Assert.True(P1.data.dead);
            Assert.Equal(75f, P0.data.health, 2);
            // The kill must raise health from 50 to 75 and leave a TextMesh with the sound text,
            // which the stub also prints as it is set.
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<TextMesh>(), t => t.text == "*VINE BOOM*");
        }

        [Fact]
        public void EmotionalDamageLowersTheTargetsDamage()
        {
            Game();
            Give(P0, "Emotional Damage");
            Hit(P0, P1);
            // The return hit is 23.5, which is 25 × 0.94. The multiplier itself is then read
            // directly at nine stacks.
            Assert.Equal(23.5f, Hit(P1, P0), 2);
            Status.Of(P1).emotionalStacks = 9;
            Assert.Equal(0.64f, Status.Of(P1).OutgoingDamageMult, 3);
        }

        [Fact]
        public void MitochondriaIdleGunHitsHarder()
        {
            Game();
            Give(P0, "Mitochondria");
            Run(5f);
            // Five idle seconds double the next hit to 50, and the hit straight after must fall
            // under 30.
            Assert.Equal(50f, Hit(P0, P1), 2);
            Assert.True(Hit(P0, P1) < 30f);
        }

        [Fact]
        public void FreeRealEstateDeathAddsAmmoAndHealth()
        {
            Game();
            Give(P0, "Free Real Estate");
            // 500 upward damage is far beyond the 100 health. Afterwards maxAmmo must be 4 and max
            // health 105.
            P0.data.healthHandler.CallTakeDamage(Vector2.up * 500f, Vector2.zero);
            Assert.Equal(4, P0.data.weaponHandler.gun.GetComponent<GunAmmo>().maxAmmo);
            Assert.Equal(105f, P0.data.maxHealth, 2);
        }

        [Fact]
        public void LigmaReversesTheTargetsInput()
        {
            Game();
            Give(P0, "Ligma");
            Hit(P0, P1);
            P1.data.input.move = 1f;
            Loop.Step();
            // A move of 1 must read as a direction x of -1 after one step.
            Assert.Equal(-1f, P1.data.input.direction.x);
        }

        [Fact]
        public void EmergencyMeetingOncePerFight()
        {
            Game();
            Give(P0, "Emergency Meeting");
            Place(P0, 0f);
            Place(P1, 5f);
            P0.data.health = 20f;
            Loop.Step();
            // At 20 health with P1 at x 5, one step moves P0 to x -10 and P1 to 10, and sets
            // health to 50.
            Assert.Equal(-10f, P0.transform.position.x, 2);
            Assert.Equal(10f, P1.transform.position.x, 2);
            Assert.Equal(50f, P0.data.health, 2);
            Place(P0, 0f);
            P0.data.health = 20f;
            // A second low-health step, even after Net.Meeting, must change neither position nor
            // health.
            Net.Meeting(P0);
            Loop.Step();
            Assert.Equal(0f, P0.transform.position.x, 2);
            Assert.Equal(20f, P0.data.health, 2);
        }

        [Fact]
        public void SpeedrunDiesThirtySecondsIn()
        {
            Game();
            Give(P0, "Speedrun Any%");
            // The window from 29.5 s to 30.2 s straddles the 30 s mark.
            Run(29.5f);
            Assert.False(P0.data.dead);
            Run(0.7f);
            Assert.True(P0.data.dead);
        }

        [Fact]
        public void OhioFinalBossBouncedBulletHitsHarder()
        {
            Game();
            Give(P0, "Ohio Final Boss");
            Assert.Equal(25f, Hit(P0, P1), 2);
            P0.data.weaponHandler.gun.Attack(new Vector3(-30f, 1f, 0f));
            Run(1.3f);
            // The direct hit costs 25, and the shot at x -30 bounces and must land for 25 × 1.25 =
            // 31.25.
            Assert.Equal(100f - 25f - 31.25f, P1.data.health, 2);
        }

        [Fact]
        public void OnlyInOhioTwoStatsUntilTheFightEnds()
        {
            Game();
            Give(P0, "Only in Ohio");
            NextPoint(P1);
            Gun gun = P0.data.weaponHandler.gun;
            Func<float[]> knobs = () => new[] { gun.damage, P0.data.stats.movementSpeed, P0.data.stats.jump,
                gun.projectileSpeed, 1f / gun.attackSpeed, 1f / gun.GetComponent<GunAmmo>().reloadTimeMultiplier };
            // Only the two changed values pass the filter, and sorted they must be exactly 0.5 and
            // 2.
            Assert.Equal(new[] { 0.5f, 2f }, knobs().Where(v => v != 1f).OrderBy(v => v));
            P1.data.healthHandler.CallTakeDamage(Vector2.up * 500f, Vector2.zero);
            // Ending the fight with 500 damage to P1 must restore all six values to 1.
            Loop.Step();
            Assert.All(knobs(), v => Assert.Equal(1f, v, 3));
        }

        [Fact]
        public void SkylineChiliJumpCostsHealth()
        {
            Game();
            Give(P0, "Skyline Chili");
            P0.data.jump.Jump();
            Assert.Equal(99f, P0.data.health, 2);
        }

        [Fact]
        public void CedarPointHangsThenSlamsAndShoves()
        {
            Game();
            Give(P0, "Cedar Point");
            Place(P1, -6f);
            P0.data.jump.Jump();
            Run(0.6f);
            // 0.6 s after the jump the vertical velocity must be exactly 0 at a height above 4.
            // 0.8 s later P0 must be grounded and P1 moved from -6 to past -5.
            Assert.Equal(0f, Velocity.Get(P0).y);
            Assert.True(P0.transform.position.y > 4f);
            Run(0.8f);
            Assert.True(P0.data.isGrounded);
            Assert.True(P1.transform.position.x > -5f);
        }

        [Fact]
        public void LakeErieFirePuddleBurnsWhoStandsInIt()
        {
            Game();
            Give(P0, "Lake Erie Fire");
            Place(P1, -6.5f);
            P0.data.weaponHandler.gun.Attack(new Vector3(-8f, 0f, 0f));
            Run(1.1f);
            // Two burn ticks of 6 take P1 from 100 to 88, while P0 must stay at 100.
            Assert.Equal(88f, P1.data.health, 2);
            Assert.Equal(100f, P0.data.health);
        }

        [Fact]
        public void ClevelandSportsFanHitsHarderPerRoundLost()
        {
            Game();
            Give(P0, "Cleveland Sports Fan");
            NextPoint(P0);
            NextPoint(P0);
            // 28 is 25 × 1.12.
            Assert.Equal(28f, Hit(P0, P1), 2);
        }

        [Fact]
        public void FloridaManCoinFlip()
        {
            Game();
            Give(P0, "Florida Man");
            var seen = new HashSet<bool>();
            // This runs up to ten points and stops once both outcomes have appeared; the final
            // assert fails if ten points gave only one.
            for (int i = 0; i < 10 && seen.Count < 2; i++)
            {
                NextPoint(P1);
                bool good = FloridaManEffect.GoodRoll(P0);
                seen.Add(good);
                Run(0.7f);
                if (good)
                {
                    // A good roll gives speed 1.5 and a hit of 50, which is 25 × 2, and a bad roll
                    // leaves health at 50.
                    Assert.Equal(1.5f, P0.data.stats.movementSpeed, 3);
                    Assert.Equal(50f, Hit(P0, P1), 2);
                }
                else Assert.Equal(50f, P0.data.health, 2);
            }
            Assert.Equal(2, seen.Count);
        }

        [Fact]
        public void GatorBiteCloseRangeAndNoJumping()
        {
            Game();
            Give(P0, "Gator Bite");
            Place(P0, 6f);
            // After Place(P0, 6f) the hit is 37.5, which is 25 × 1.5, and P1's jump must then give
            // no upward velocity.
            Assert.Equal(37.5f, Hit(P0, P1), 2);
            P1.data.jump.Jump();
            Assert.True(Velocity.Get(P1).y <= 0f);
        }

        [Fact]
        public void HurricaneGustPushesPlayersAndBullets()
        {
            Game();
            Give(P0, "Hurricane Season");
            NextPoint(P1);
            Run(7.7f);
            P0.data.weaponHandler.gun.Attack(P1.transform.position + Vector3.up);
            // Single fails unless exactly one MoveTransform exists. Up to 15 frames are then
            // stepped until its vertical velocity changes.
            MoveTransform bullet = UnityEngine.Object.FindObjectsOfType<MoveTransform>().Single();
            float vy = bullet.velocity.y;
            for (int i = 0; i < 15 && bullet.velocity.y == vy; i++) Loop.Step();
            Assert.NotEqual(vy, bullet.velocity.y);
            Assert.True(Velocity.Get(P1).magnitude > 5f);
        }

        [Fact]
        public void BathSaltsGettingHitSpeedsUp()
        {
            Game();
            Give(P1, "Bath Salts");
            Hit(P0, P1);
            // The expected speed is 1.98, written as 1.8 × 1.1.
            Assert.Equal(1.8f * 1.1f, P1.data.stats.movementSpeed, 3);
        }

        [Fact]
        public void PublixSubDeliLine()
        {
            Game();
            Give(P0, "Publix Sub");
            Assert.False(P0.data.weaponHandler.gun.Attack(Vector3.zero));
            // Until 2 s have passed, Attack returns false and a hit on P0 returns 0.
            Assert.Equal(0f, Hit(P1, P0));
            Run(2f);
            Assert.True(P0.data.weaponHandler.gun.Attack(Vector3.zero));
        }

        [Fact]
        public void RetirementCommunityStandingStill()
        {
            Game();
            Give(P1, "Retirement Community");
            // Standing still, a hit gives 17.5, which is 25 × 0.7. After 0.3 s of movement it is
            // back to 25.
            Assert.Equal(17.5f, Hit(P0, P1), 2);
            P1.data.input.move = -1f;
            Run(0.3f);
            Assert.Equal(25f, Hit(P0, P1), 2);
        }

        [Fact]
        public void SunburnBurntTargetTakesMore()
        {
            Game();
            Give(P0, "Sunburn");
            Assert.Equal(22.5f, Hit(P0, P1), 2);
            // The first hit gives 22.5, which is 25 × 0.9. The next one, on the now burnt target,
            // gives 40, which is 25 × 1.6.
            Assert.Equal(40f, Hit(P0, P1), 2);
        }

        [Fact]
        public void CornMazeOverlayFollowsOnlyOnline()
        {
            Game(online: true);
            Give(P0, "Corn Maze");
            Run(0.1f);
            RectTransform hole = UnityEngine.Object.FindObjectsOfType<RectTransform>().Single(r => r.name == "Hole");
            Place(P0, 0f);
            Run(0.1f);
            // Online, the Hole's anchored x must match P0's screen x to one decimal place. After a
            // new offline game, no DarknessOverlay may exist.
            Assert.Equal(Camera.main.WorldToScreenPoint(P0.transform.position).x, hole.anchoredPosition.x, 1);
            Game();
            Give(P0, "Corn Maze");
            Run(0.1f);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<DarknessOverlay>());
        }

        [Fact]
        public void HumidityWorsensWithFightTime()
        {
            Game();
            Give(P0, "Humidity");
            Run(20f);
            // Twenty seconds in, speed must be 0.8 and the reload multiplier 1.2.
            Assert.Equal(0.8f, P0.data.stats.movementSpeed, 2);
            Assert.Equal(1.2f, P0.data.weaponHandler.gun.GetComponent<GunAmmo>().reloadTimeMultiplier, 2);
        }

        [Fact]
        public void WindowsXPFreezesOneSecondAtEight()
        {
            Game();
            Give(P0, "Windows XP Shutdown");
            NextPoint(P1);
            Run(7.8f);
            // P0 must not be stunned at 7.8 s, must be stunned at 8.1 s and must be free again at
            // 9.1 s.
            Assert.False(P0.data.stunHandler.IsStunned);
            Run(0.3f);
            Assert.True(P0.data.stunHandler.IsStunned);
            Run(1f);
            Assert.False(P0.data.stunHandler.IsStunned);
        }

        [Fact]
        public void LagSpikeSnapsBackASecond()
        {
            Game();
            Give(P0, "Lag Spike");
            NextPoint(P1);
            var xs = new List<float>();
            for (int f = 0; f < 550; f++)
            {
                // Integer division flips the input every 100 frames: frames 0 to 99 move right,
                // frames 100 to 199 move left.
                P0.data.input.move = f / 100 % 2 == 0 ? 1f : -1f;
                Loop.Step();
                xs.Add(P0.transform.position.x);
            }
            // The snap is the first frame that moves more than 1 unit. Its position must be within
            // 0.5 of the one 51 frames earlier, about a second at 50 frames a second.
            int snap = Enumerable.Range(1, xs.Count - 1).First(i => Math.Abs(xs[i] - xs[i - 1]) > 1f);
            Assert.InRange(xs[snap], xs[snap - 51] - 0.5f, xs[snap - 51] + 0.5f);
        }

        [Fact]
        public void TouchGrassBurnsAfterASecondInTheAir()
        {
            Game();
            Give(P0, "Touch Grass");
            for (int f = 0; f < 100; f++)
            {
                // Warping every frame keeps P0 in the air. At frame 45, under a second, health
                // must still be 100, and after 100 frames it must lie between 93.9 and 97.1.
                Warp.To(P0, new Vector2(-10f, 10f));
                Loop.Step();
                if (f == 45) Assert.Equal(100f, P0.data.health);
            }
            Assert.InRange(P0.data.health, 93.9f, 97.1f);
        }

        [Theory]
        [InlineData("Team Ohio", "Bath Salts")]
        [InlineData("Team Florida", "Skyline Chili")]
        public void TeamCardCursesEnemiesAndHitsTheOtherTeam(string team, string otherTeamsCard)
        {
            Game();
            Give(P1, otherTeamsCard);
            Give(P0, team);
            Run(0.5f);
            // P1 must then hold a card listed in BrainrotCurse.All, and the hit must be 31.25,
            // which is 25 × 1.25.
            Assert.Contains(P1.data.currentCards, c => BrainrotCurse.All.Contains(c));
            Assert.Equal(31.25f, Hit(P0, P1), 2);
        }
    }
}
