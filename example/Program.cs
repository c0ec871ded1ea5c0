// The host's part, done here because the game cannot be had: it boots the camera, the mod
// library's instance and the main menu, loads the plugin as BepInEx's loader does, runs 50 frames
// a second and applies the players' input, a line of standard input an action, at the next frame.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using ModdingUtils.Utils;
using TMPro;
using UnboundLib;
using UnboundLib.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        private const string Usage = "usage: click LABEL | move P X | jump P | block P | shoot P [X Y] | pick P CARD NAME | key KEY | screen | quit";

        public static void Main()
        {
            new GameObject("Main Camera").AddComponent<Camera>();
            new GameObject("Unbound").AddComponent<Unbound>();
            var menu = new GameObject("Main Menu");
            menu.AddComponent<Canvas>();
            // Each button hides the whole menu and starts a game, local for LOCAL and online for
            // ONLINE. The click command finds them by their label text.
            AddButton(menu, "LOCAL", false);
            AddButton(menu, "ONLINE", true);
            // This is added after the camera, the Unbound object and the menu, so all three
            // already exist when the plugin's component is created.
            new GameObject("BrainrotCards").AddComponent<BrainrotCards.BrainrotPlugin>();

            var input = new BlockingCollection<string>();
            // Standard input is read on its own thread so that a blocking ReadLine never holds up
            // a frame. IsBackground lets the process end while that read is still waiting.
            new Thread(() =>
            {
                for (string line; (line = Console.ReadLine()) != null;) input.Add(line);
                // At end of input the collection is marked complete, and once it is also drained
                // IsCompleted turns true and the frame loop stops.
                input.CompleteAdding();
            }) { IsBackground = true }.Start();
            var clock = Stopwatch.StartNew();
            for (long frame = 1; !input.IsCompleted; frame++)
            {
                // Every line that arrived since the last frame is applied before that frame's
                // Step, and quit returns from Main at once.
                while (input.TryTake(out string line))
                    if (!Apply(line.Trim())) return;
                Loop.Step();
                // Frame n is due at n × 20 ms on the stopwatch, so a frame sleeps only the time
                // left: frame 3 reached at 47 ms sleeps 13 ms. A late frame sleeps 0, and the
                // following frames run back to back until the clock is caught up.
                Thread.Sleep((int)Math.Max(0, frame * 20 - clock.ElapsedMilliseconds));
            }
        }

        private static void AddButton(GameObject menu, string label, bool online)
        {
            var button = new GameObject(label + " Button");
            button.transform.SetParent(menu.transform, false);
            button.AddComponent<Button>().onClick.AddListener(() =>
            {
                menu.SetActive(false);
                GameFlow.StartGame(online);
            });
            var text = new GameObject(label + " Label");
            text.transform.SetParent(button.transform, false);
            text.AddComponent<TextMeshProUGUI>().text = label;
        }

        /// <summary>Applies one line; false for quit. A line it cannot read prints the usage and changes nothing.</summary>
        private static bool Apply(string line)
        {
            // Runs of spaces count as one separator, so w holds only the words and an empty line
            // gives no words at all.
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // p is the player whose playerID equals the second word. It stays null when that word
            // is missing, is not a whole number or matches no player.
            Player p = w.Length > 1 && int.TryParse(w[1], out int id) ? PlayerManager.instance.players.FirstOrDefault(q => q.playerID == id) : null;
            try
            {
                // A case whose when-condition fails is passed over like an unknown word, so a
                // wrong word count or a null p ends at the usage line, and so does an empty line.
                switch (w.Length > 0 ? w[0].ToLowerInvariant() : "")
                {
                    case "quit":
                        return false;
                    case "screen":
                        foreach (string shown in Loop.Visible()) Console.WriteLine("[screen] " + shown);
                        return true;
                    case "key" when w.Length == 2:
                        // Key names match ignoring case; an unknown name throws ArgumentException,
                        // which the catch below turns into the usage line.
                        Input.Press(Enum.Parse<KeyCode>(w[1], true));
                        return true;
                    case "click" when w.Length > 1:
                        // The label is rebuilt from the remaining words with single spaces and
                        // compared ignoring case. Only active, enabled buttons count, and the
                        // first match is clicked.
                        string label = string.Join(' ', w.Skip(1));
                        Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.isActiveAndEnabled
                            && string.Equals(b.GetComponentInChildren<TextMeshProUGUI>()?.text, label, StringComparison.OrdinalIgnoreCase));
                        if (button == null) break;
                        button.onClick.Invoke();
                        return true;
                    case "move" when p != null && w.Length == 3:
                        // Invariant culture makes the decimal separator a dot whatever the
                        // machine's locale.
                        p.data.input.move = float.Parse(w[2], CultureInfo.InvariantCulture);
                        return true;
                    case "jump" when p != null:
                        p.data.jump.Jump();
                        return true;
                    case "block" when p != null:
                        p.data.block.TryBlock();
                        return true;
                    case "shoot" when p != null && (w.Length == 2 || w.Length == 4):
                        p.data.weaponHandler.gun.Attack(w.Length == 4
                            ? new Vector3(float.Parse(w[2], CultureInfo.InvariantCulture), float.Parse(w[3], CultureInfo.InvariantCulture), 0f)
                            : NearestEnemy(p));
                        return true;
                    case "pick" when p != null && w.Length > 2:
                        string title = string.Join(' ', w.Skip(2));
                        // The title is every word after the player number, matched against
                        // cardName ignoring case.
                        CardInfo card = CardManager.cards.Values.Select(c => c.cardInfo)
                            .FirstOrDefault(c => string.Equals(c.cardName, title, StringComparison.OrdinalIgnoreCase));
                        if (card == null) break;
                        Cards.instance.AddCardToPlayer(p, card, false, "", 0f, 0f, true);
                        return true;
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException) { }
            Console.WriteLine(Usage);
            return true;
        }

        /// <summary>The middle of the nearest living enemy, or straight ahead when there is none.</summary>
        private static Vector3 NearestEnemy(Player p)
        {
            // Dead players and p's own team are left out, and the rest are ordered by distance.
            // With p at (0, 0) and enemies at (3, 0) and (-5, 0), the aim is (3, 1, 0).
            Player enemy = PlayerManager.instance.players.Where(q => q.teamID != p.teamID && !q.data.dead)
                .OrderBy(q => Vector3.Distance(q.transform.position, p.transform.position)).FirstOrDefault();
            return enemy != null ? enemy.transform.position + Vector3.up : p.transform.position + Vector3.up + Vector3.right * 10f;
        }
    }
}
