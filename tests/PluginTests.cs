/*
 * Each test starts from Game() and then acts on players P0 and P1. The tests cover four areas:
 * what the plugin registers at start, how copies of one card share a single effect, and the
 * developer test mode, driven either through a command file or through function keys. Nothing
 * happens until the game is advanced with Run or Loop.Step, so each test writes its input first
 * and asserts afterwards. Test mode is switched through DevTools.Enabled, and the later tests
 * switch it off again before their final assertions.
 */
using System.IO;
using System.Linq;
using BrainrotCards.Cards;
using BrainrotCards.Core;
using BrainrotCards.Effects;
using HarmonyLib;
using TMPro;
using UnboundLib.Utils;
using UnityEngine;
using UnityEngine.UI;
using WillsWackyManagers.Utils;
using Xunit;
using static BrainrotCards.Tests.World;

namespace BrainrotCards.Tests
{
    /// <summary>The plugin's start, card copies and the developer test mode.</summary>
    public class PluginTests
    {
        [Fact]
        public void StartBuildsCardsRegistersCursesAndPatches()
        {
            Game();
            // Only keys that carry the mod-initials prefix are counted, so cards from other mods
            // do not change the expected 35.
            Assert.Equal(35, CardManager.cards.Keys.Count(k => k.StartsWith("__" + BrainrotPlugin.ModInitials + "__")));
            // The five curses must be registered in exactly this order, because Equal compares the
            // sequences element by element.
            Assert.Equal(new[] { "Corn Maze", "Humidity", "Windows XP Shutdown", "Lag Spike", "Touch Grass" },
                CurseManager.instance.curses.Select(c => c.cardName));
            // Subset allows other patches to exist, as long as every listed Type.Method pair is
            // among the patched methods.
            Assert.Subset(Harmony.GetAllPatchedMethods().Select(m => m.DeclaringType.Name + "." + m.Name).ToHashSet(),
                new[] { "ProjectileHit.RPCA_DoHit", "HealthHandler.RPCA_Die", "HealthHandler.RPCA_Die_Phoenix", "Player.FullReset",
                    "GeneralInput.Update", "PlayerJump.Jump", "Gun.Attack", "HealthHandler.CallTakeDamage" }.ToHashSet());
            // This checks one patch at work: while a jump lock is active, a direct Jump call must
            // leave the vertical velocity at zero or below.
            Status.Of(P0).Apply(StatusKind.JumpLock, 1f);
            P0.data.jump.Jump();
            Assert.True(Velocity.Get(P0).y <= 0f);
        }

        [Fact]
        public void CopiesShareOneEffectUntilTheLastGoes()
        {
            Game();
            Give(P0, "Doge");
            Give(P0, "Doge");
            // After two Doge copies there is still only one DogeEffect, and the search includes
            // inactive children.
            Assert.Single(P0.GetComponentsInChildren<DogeEffect>(true));
            BrainrotCard doge = Card("Doge").GetComponent<BrainrotCard>();
            Gun gun = P0.data.weaponHandler.gun;
            // The game's own OnRemoveCard is called with the player's real gun, ammo, data, block
            // and stats, so the test can remove one copy at a time.
            System.Action remove = () => doge.OnRemoveCard(P0, gun, gun.GetComponent<GunAmmo>(), P0.data, P0.data.healthHandler, null, P0.data.block, P0.data.stats);
            remove();
            // The first removal leaves one copy, so the shared effect must stay; only the second
            // removal deletes it.
            Assert.NotNull(P0.GetComponent<DogeEffect>());
            remove();
            Assert.Null(P0.GetComponent<DogeEffect>());
        }

        [Fact]
        public void TestModeOffLeavesTheCommandFileAlone()
        {
            Game();
            DevTools.Enabled.Value = false;
            File.WriteAllText(DevTools.CommandFile, "give 0 Doge\n");
            // 0.6 s of game time is enough for an enabled test mode to act, as the next test
            // shows, so an unchanged file here means it was never read.
            Run(0.6f);
            Assert.Equal("give 0 Doge\n", File.ReadAllText(DevTools.CommandFile));
            File.Delete(DevTools.CommandFile);
            Assert.Empty(P0.data.currentCards);
        }

        [Fact]
        public void TestModeCommandsEachDoTheirPart()
        {
            Game();
            DevTools.Enabled.Value = true;
            bool clicked = false;
            var button = new GameObject("Play").AddComponent<Button>();
            button.onClick.AddListener(() => clicked = true);
            var label = new GameObject("Label");
            label.transform.SetParent(button.transform, false);
            label.AddComponent<TextMeshProUGUI>().text = "PLAY";
            // The commands run in file order, and the malformed "hit 1 0 x" sits between valid
            // ones to show that one failure does not stop the rest.
            File.WriteAllLines(DevTools.CommandFile, new[] { "give 0 Rickroll", "hit 1 0 x", "hit 1 0 30", "tp 1 -8 0", "block 0",
                "fakeblock 0 1 20", "menu PLAY", "hover 0 2", "list" });
            string log = Log(() => Run(0.6f));
            UnityEngine.Object.Destroy(button.gameObject);
            Assert.Equal("Rickroll", P0.data.currentCards.Single().cardName);
            Assert.Contains("command 'hit 1 0 x' failed", log);
            // The 30 from "hit 1 0 30" lands on P0: 100 − 30 = 70, which is also the "hp 70/100"
            // that "list" writes to the log.
            Assert.Equal(70f, P0.data.health, 2);
            Assert.Equal(-8f, P1.transform.position.x, 2);
            Assert.Contains("player 0 block, blocking=True", log);
            // "fakeblock 0 1 20" takes P1 from 100 to 80.
            Assert.Equal(80f, P1.data.health, 2);
            Assert.True(clicked);
            Assert.Equal(-10f, P0.transform.position.x, 2);
            Assert.Contains("player 0: hp 70/100", log);
            // Move input is set before "clear" runs, and P0 is expected to still be at x −10
            // afterwards.
            P0.data.input.move = 1f;
            File.WriteAllText(DevTools.CommandFile, "clear\n");
            Run(0.6f);
            DevTools.Enabled.Value = false;
            Assert.Empty(P0.data.currentCards);
            Assert.Equal(-10f, P0.transform.position.x, 2);
        }

        [Fact]
        public void TestKeysGiveMoveStripHitAndList()
        {
            Game();
            DevTools.Enabled.Value = true;
            // This list is sorted with the default string ordering; the wrap at 35 further down
            // assumes it holds only the mod's 35 cards.
            var names = CardManager.cards.Values.Select(c => c.cardInfo.cardName).OrderBy(n => n).ToList();
            string log = Log(() =>
            {
                // Each key is pressed and then given exactly one frame, so every key acts
                // separately and in this order.
                foreach (KeyCode key in new[] { KeyCode.F9, KeyCode.F7, KeyCode.F10, KeyCode.F6, KeyCode.F9, KeyCode.F8, KeyCode.F11 })
                {
                    Input.Press(key);
                    Loop.Step();
                }
            });
            string first = P0.data.currentCards[0].cardName;
            // P1 must end with the card that follows P0's first card alphabetically, wrapping at
            // the end: if first is at index 34, (34 + 1) % 35 = 0 picks names[0].
            Assert.Equal(names[(names.IndexOf(first) + 1) % 35], P1.data.currentCards.Single().cardName);
            // P0 ends with two copies of the same card, which the log line below also lists as
            // "first, first".
            Assert.Equal(first, P0.data.currentCards[1].cardName);
            Assert.Contains("test hit 0->1", log);
            Assert.Contains($"player 0: {first}, {first}", log);
            // F12 removes every card from both players.
            Input.Press(KeyCode.F12);
            Loop.Step();
            DevTools.Enabled.Value = false;
            Assert.Empty(P0.data.currentCards.Concat(P1.data.currentCards));
        }
    }
}
