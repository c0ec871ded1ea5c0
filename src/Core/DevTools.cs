/*
 * Provides developer test controls, active only while the TestKeys entry is on. There are two
 * inputs. Function keys are read each frame. A command file is polled every half second, and each
 * of its lines is dispatched to Run. A cursor into the name-sorted list of this mod's cards is
 * shared by the key that moves it and the keys that give the card at it. Commands and keys act
 * through the game's PlayerManager, ModdingUtils card helpers and Warp, and log results through
 * Log.
 */
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using BepInEx;
using BepInEx.Configuration;
using ModdingUtils.Utils;
using UnboundLib.Utils;

namespace BrainrotCards.Core
{
    /// <summary>
    /// Developer test mode (enable with the "TestKeys" config entry).
    /// F9 / F10: give the selected Brainrot card to player 1 / 2.
    /// F7 / F6: move the selected card forward / back. F12: strip all cards.
    /// F8 / F5: test hit 1->2 / 2->1. F11: print decks.
    /// </summary>
    public class DevTools : MonoBehaviour
    {
        /// <summary>
        /// Bound by the plugin's Awake before this component exists. Log checks it for null, but
        /// Update does not.
        /// </summary>
        public static ConfigEntry<bool> Enabled;
        /// <summary>
        /// Cursor into Ours(). Move keeps it in range, and Give takes it modulo the current list
        /// size again in case the list has changed.
        /// </summary>
        int next;

        /// <summary>
        /// Writes only when test mode is on, so other classes can call it freely for debug output.
        /// </summary>
        public static void Log(string msg)
        {
            if (Enabled != null && Enabled.Value) BrainrotPlugin.Log.LogInfo($"[dev] {msg}");
        }

        // External controller: writes "give|hit|tp|list|..." lines to this file,
        // the mod executes them once.
        public static string CommandFile => Path.Combine(BepInEx.Paths.ConfigPath, "brainrot-dev-commands.txt");
        /// <summary>
        /// Uses unscaled time, so polling continues while the game's time scale is zero.
        /// </summary>
        float nextPoll;
        void PollCommands()
        {
            if (Time.unscaledTime < nextPoll) return;
            nextPoll = Time.unscaledTime + 0.5f;
            string[] lines;
            try
            {
                // With no file present, the poll does nothing.
                if (!File.Exists(CommandFile)) return;
                // The file is read and emptied through one handle that shares it with no one, so
                // each batch of lines runs once and a line written in between is not erased. An
                // empty file returns early without being rewritten.
                using (var fs = new FileStream(CommandFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    if (fs.Length == 0) return;
                    // Split on '\n' leaves a trailing '\r' on CRLF lines, which the Trim below
                    // removes.
                    lines = new StreamReader(fs).ReadToEnd().Split('\n');
                    // Truncation happens through the same exclusive handle as the read.
                    fs.SetLength(0);
                }
            }
            catch (System.Exception) { return; }
            foreach (var l in lines)
            {
                var line = l.Trim();
                if (line.Length == 0) continue;
                // Each line is isolated, so a malformed or failing line is logged and the rest of
                // the batch still runs.
                try { Run(line); }
                catch (System.Exception ex) { Log("command '" + line + "' failed: " + ex.Message); }
            }
        }

        void Run(string line)
        {
            // Splits into at most three parts: verb, first argument, rest. For example, "give 1
            // Vine Boom" keeps "Vine Boom" whole in parts[2], and "hit 0 1 35" yields
            // ["hit","0","1 35"].
            var parts = line.Split(new[] { ' ' }, 3);
            // May be null outside a match. Commands that index it then throw, and the per-line
            // catch logs the failure.
            var players = PlayerManager.instance?.players;
            switch (parts[0].ToLowerInvariant())
            {
                case "give":
                    // Matches the card's display name case-insensitively, and only among this
                    // mod's cards.
                    var ci = Ours().FirstOrDefault(c => string.Equals(c.cardName, parts[2], System.StringComparison.OrdinalIgnoreCase));
                    if (ci == null) { Log("no card named " + parts[2]); return; }
                    var gp = players[int.Parse(parts[1])];
                    ModdingUtils.Utils.Cards.instance.AddCardToPlayer(gp, ci, false, "", 0f, 0f, true);
                    Log($"gave {ci.cardName} to player {gp.playerID}");
                    break;
                case "hit":
                    // "hit 0 1 35" gives hv = ["1","35"]: player 0 hits player 1 for 35. "hit 0 1"
                    // uses the default of 20.
                    var hv = (parts.Length > 2 ? parts[2] : "").Split(' ');
                    float amt = hv.Length > 1 ? float.Parse(hv[1], CultureInfo.InvariantCulture) : 20f;
                    Hit(int.Parse(parts[1]), int.Parse(hv[0]), amt);
                    break;
                case "tp":
                    // Coordinates are parsed with the invariant culture, so a decimal point is
                    // always '.'.
                    var coords = parts[2].Split(' ');
                    var tp = players[int.Parse(parts[1])];
                    Warp.To(tp, new Vector2(float.Parse(coords[0], CultureInfo.InvariantCulture), float.Parse(coords[1], CultureInfo.InvariantCulture)));
                    Log($"tp player {tp.playerID} -> {tp.transform.position}");
                    break;
                case "block":
                    var bp = players[int.Parse(parts[1])];
                    bp.data.block.TryBlock();
                    Log($"player {bp.playerID} block, blocking={bp.data.block.IsBlocking()}");
                    break;

                // click the visible button whose label follows the command (menu navigation)
                case "menu":
                    {
                        // Takes the label from the raw line rather than parts, so multi-word
                        // labels keep their spaces. The 5 skips the verb and its space.
                        var label = line.Substring(5).Trim();
                        var buttons = Object.FindObjectsOfType<UnityEngine.UI.Button>();
                        for (int i = 0; i < buttons.Length; i++)
                        {
                            var b = buttons[i];
                            if (!b.isActiveAndEnabled) continue;
                            var ta = b.GetComponentInChildren<TMPro.TextMeshProUGUI>();
                            // Prefers a TextMeshPro label and falls back to a legacy UI Text.
                            var txt = ta != null ? ta.text : b.GetComponentInChildren<UnityEngine.UI.Text>()?.text;
                            if (txt != null && string.Equals(txt.Trim(), label, System.StringComparison.OrdinalIgnoreCase))
                            {
                                // Only the first matching active button is clicked.
                                b.onClick.Invoke();
                                Log("menu clicked " + label);
                                return;
                            }
                        }
                        // On no match, every active button's TextMeshPro label is logged, with "?"
                        // for buttons that have none.
                        Log("menu: no button '" + label + "'. Visible: " +
                            string.Join(" | ", buttons.Where(b => b.isActiveAndEnabled)
                            .Select(b => (b.GetComponentInChildren<TMPro.TextMeshProUGUI>()?.text ?? "?").Trim())));
                        break;
                    }
                case "fakeblock":
                    {
                        // "fakeblock 1 0 45" means player 0 shoots and player 1 blocks, with 45
                        // damage. The damage defaults to 30.
                        var fb = parts[2].Split(' ');
                        var victim = players[int.Parse(parts[1])];
                        var shooter = players[int.Parse(fb[0])];
                        var shot = new GameObject("FakeBullet");
                        // The object is deactivated before the component is added, so Unity runs
                        // none of ProjectileHit's Awake or Start. Only the fields set below carry
                        // meaning.
                        shot.SetActive(false);
                        var ph = shot.AddComponent<ProjectileHit>();
                        ph.ownPlayer = shooter;
                        ph.damage = fb.Length > 1 ? float.Parse(fb[1], CultureInfo.InvariantCulture) : 30f;
                        ph.dealDamageMultiplierr = 1f;
                        float hp = shooter.data.health;
                        // Calls the victim's block projectile handlers directly with the fake
                        // shot. Logging the shooter's health before and after shows whether any
                        // handler affected the shooter.
                        victim.data.block.BlockProjectileAction?.Invoke(shot, Vector3.right, victim.transform.position);
                        Log($"fakeblock: shooter {shooter.playerID} health {hp:0.0} -> {shooter.data.health:0.0}");
                        // The fake shot is destroyed right after the handlers return.
                        Object.Destroy(shot);
                        break;
                    }
                case "hover":
                    {
                        // Hold the player in place for N seconds.
                        var hov = parts[2].Split(' ');
                        // "hover 0 2.5" pins player 0 at its current position for 2.5 seconds.
                        var player = players[int.Parse(parts[1])];
                        float secs = float.Parse(hov[0], CultureInfo.InvariantCulture);
                        StartCoroutine(Hover(player, secs));
                        Log($"hover player {player.playerID} for {secs}s");
                        break;
                    }
                case "clear":
                    // Same effect as F12, reachable from the command file.
                    foreach (var pl in players) ModdingUtils.Utils.Cards.instance.RemoveAllCardsFromPlayer(pl, true);
                    Log("cleared all cards");
                    break;
                case "list":
                    foreach (var pl in players)
                        Log($"player {pl.playerID}: hp {pl.data.health:0}/{pl.data.maxHealth:0} speed {pl.data.stats.movementSpeed:0.00} " +
                            $"dead {pl.data.dead} pos {pl.transform.position} cards: " +
                            string.Join(", ", pl.data.currentCards.Select(c => c.cardName)));
                    break;
                default:
                    Log("unknown command " + line);
                    break;
            }
        }

        void Update()
        {
            // All keys and command polling stop while test mode is off.
            if (!Enabled.Value) return;
            PollCommands();
            // F7 moves the cursor forward and F6 moves it back. F9 and F10 then give the card at
            // the cursor.
            if (Input.GetKeyDown(KeyCode.F7)) Move(1);
            if (Input.GetKeyDown(KeyCode.F6)) Move(-1);
            if (Input.GetKeyDown(KeyCode.F9))  Give(0);
            if (Input.GetKeyDown(KeyCode.F10)) Give(1);
            if (Input.GetKeyDown(KeyCode.F12))
                foreach (var p in PlayerManager.instance.players) ModdingUtils.Utils.Cards.instance.RemoveAllCardsFromPlayer(p, true);
            // Key hits use the default 20 damage.
            if (Input.GetKeyDown(KeyCode.F8)) Hit(0, 1);
            if (Input.GetKeyDown(KeyCode.F5)) Hit(1, 0);
            if (Input.GetKeyDown(KeyCode.F11))
                foreach (var p in PlayerManager.instance.players)
                    Log($"player {p.playerID}: " + string.Join(", ", p.data.currentCards.Select(c => c.cardName)));
        }

        /// <summary>
        /// Rebuilt on each call from every registered card whose CardInfo object carries a
        /// BrainrotCard component. Sorting by name keeps the cursor order stable.
        /// </summary>
        static List<CardInfo> Ours()
        {
            return CardManager.cards.Values.Select(c => c.cardInfo)
                .Where(c => c != null && c.GetComponent<BrainrotCard>() != null)
                .OrderBy(c => c.cardName).ToList();
        }

        void Move(int d)
        {
            var list = Ours();
            if (list.Count == 0) return;
            // The double modulo wraps negatives. With next = 0, d = -1 and 35 cards: -1 % 35 = -1,
            // plus 35 = 34, then 34 % 35 = 34, the last card.
            next = ((next + d) % list.Count + list.Count) % list.Count;
            Log($"cursor: {next} {list[next].cardName}");
        }

        static void Hit(int from, int to) => Hit(from, to, 20f);
        /// <summary>
        /// The indices are not range-checked, only that at least two players exist. Health is
        /// logged before and after to show the change the call actually produced.
        /// </summary>
        static void Hit(int from, int to, float amount)
        {
            var list = PlayerManager.instance?.players;
            if (list == null || list.Count < 2) return;
            var attacker = list[from];
            var target = list[to];
            float hp = target.data.health;
            target.data.healthHandler.CallTakeDamage(Vector2.right * amount, target.transform.position, null, attacker, true);
            Log($"test hit {attacker.playerID}->{target.playerID}: health {hp:0.0} -> {target.data.health:0.0}");
        }

        static IEnumerator Hover(Player p, float secs)
        {
            // The start position is captured once. Every fixed step resets both the transform and
            // Warp.To. The loop ends early if the player is destroyed or dies.
            var pos = p.transform.position;
            float end = Time.time + secs;
            while (Time.time < end && p != null && !p.data.dead)
            {
                p.transform.position = pos;
                Warp.To(p, pos);
                yield return new WaitForFixedUpdate();
            }
        }

        void Give(int index)
        {
            var players = PlayerManager.instance?.players;
            if (players == null || players.Count <= index) { Log("no player " + index); return; }
            var list = Ours();
            if (list.Count == 0) return;
            // Given card is the one at the cursor, with the modulo guarding against a list that
            // shrank since the last Move.
            var ci = list[next % list.Count];
            ModdingUtils.Utils.Cards.instance.AddCardToPlayer(players[index], ci, false, "", 0f, 0f, true);
            Log($"gave {ci.cardName} to player {players[index].playerID}");
        }
    }
}
