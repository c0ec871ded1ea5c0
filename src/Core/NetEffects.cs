/*
 * Networked card effects. Each public method sends an UnboundLib RPC with plain values, and its
 * handler runs on every client: it looks players up by id, clamps the values and applies the
 * changes, mostly only to players whose view is local. Players.ById maps an id to a player by
 * linear search. Meeting keeps a static map from each caller to the fight in which it was last
 * used.
 */
using System.Collections.Generic;
using BrainrotCards.Effects;
using HarmonyLib;
using UnboundLib;
using UnboundLib.Networking;
using UnityEngine;

namespace BrainrotCards.Core
{
    /// Everything that touches another player's state goes through the owner's
    /// instance of these RPCs. In a local game UnboundLib runs them on the same
    /// instance that called them; in online games each owner instance applies its
    /// own subset.
    ///
    /// The rest of this class is defensive: re-sent RPCs, a stale id, or a crafted
    /// payload must all do nothing rather than throw. Values that cross the wire are
    /// clamped, and what must fire once per fight is remembered by fight id, so a
    /// late duplicate is distinguishable from a new action.
    public static class Net
    {
        /// Popup text off the wire is capped at 64 characters.
        private static string Clip(string t)
            => string.IsNullOrEmpty(t) ? "" : (t.Length <= 64 ? t : t.Substring(0, 64));

        public static void ApplyStatus(Player target, StatusKind kind, float duration)
        {
            // The kind travels as an int and is validated when it arrives.
            NetworkingManager.RPC(typeof(Net), nameof(RPC_Status), target.playerID, (int)kind, duration);
        }

        [UnboundRPC]
        private static void RPC_Status(int playerID, int kind, float duration)
        {
            DevTools.Log("RPC_Status " + string.Join(", ", playerID, kind, duration));
            Player p = Players.ById(playerID);
            // Enum.IsDefined rejects out-of-range kinds before the cast, and the duration is
            // clamped to 0..5 seconds.
            if (p == null || !System.Enum.IsDefined(typeof(StatusKind), kind))
                return;
            Status.Of(p).Apply((StatusKind)kind, Mathf.Clamp(duration, 0f, 5f));
        }

        /// Pushes everyone (except the sender) away from a point. Clientside.
        /// The ring is drawn at the source, so a player out of range still sees the
        /// reach; the text is shown as a popup over the source player so the shove is
        /// attributable to the card that caused it.
        public static void Shove(Vector2 pos, float radius, float force, int sourceID, string text = null)
        {
            // A null text is sent as an empty string, and the handler shows a popup only for
            // non-empty text.
            NetworkingManager.RPC(typeof(Net), nameof(RPC_Shove), pos.x, pos.y, radius, force, sourceID,
                text ?? "");
        }

        [UnboundRPC]
        private static void RPC_Shove(float x, float y, float radius, float force, int sourceID, string text)
        {
            DevTools.Log("RPC_Shove " + string.Join(", ", x, y, radius, force, sourceID, text));
            // Clamped on receipt, so a sent force of 9000 is applied as 6000 and a radius of 20 as
            // 12.
            radius = Mathf.Clamp(radius, 0f, 12f);
            force = Mathf.Clamp(force, 0f, 6000f);
            text = Clip(text);

            Vector2 center = new Vector2(x, y);
            // The ring and popup appear on every client; only the force below is limited to local
            // players.
            Fx.Ring(center, radius, new Color(1f, 0.9f, 0.4f, 0.8f));
            Player source = Players.ById(sourceID);
            if (!string.IsNullOrEmpty(text) && source != null)
                Popup.Show(source, text, new Color(1f, 0.9f, 0.4f), 1.4f);

            foreach (Player q in PlayerManager.instance.players)
            {
                // Each client pushes only the players it owns, so every player is pushed once, by
                // its own client.
                if (q.playerID == sourceID || q.data.dead || !q.data.view.IsMine)
                    continue;
                Vector2 d = (Vector2)q.transform.position - center;
                if (d.magnitude > radius)
                    continue;
                // A player almost exactly at the centre is pushed straight up, so a near-zero
                // vector is never normalised.
                Vector2 dir = d.sqrMagnitude < 0.01f ? Vector2.up : d.normalized;
                // bias a little upwards so it reads as a slam, not a slide
                dir = (dir + Vector2.up * 0.35f).normalized;
                q.data.healthHandler.TakeForce(dir * force, ForceMode2D.Impulse, true, false, 0.4f);
            }
        }

        public static void Heal(Player target, float fractionOfMax)
        {
            // The fraction is sent as given, and RPC_Heal caps it.
            NetworkingManager.RPC(typeof(Net), nameof(RPC_Heal), target.playerID, fractionOfMax);
        }

        [UnboundRPC]
        private static void RPC_Heal(int playerID, float fraction)
        {
            DevTools.Log("RPC_Heal " + string.Join(", ", playerID, fraction));
            Player p = Players.ById(playerID);
            // Only a living target holding VineBoom is healed, and the fraction is capped at 25%
            // of max health.
            if (p == null || p.data.dead || !Holder.Of(p).Has("VineBoom"))
                return;
            p.data.healthHandler.Heal(p.data.maxHealth * Mathf.Clamp(fraction, 0f, 0.25f));
        }

        public static void Say(Player p, string text, Color color)
        {
            // Only the RGB channels are sent, so the popup arrives with alpha 1.
            NetworkingManager.RPC(typeof(Net), nameof(RPC_Say), p.playerID, text, color.r, color.g, color.b);
        }

        [UnboundRPC]
        private static void RPC_Say(int playerID, string text, float r, float g, float b)
        {
            DevTools.Log("RPC_Say " + string.Join(", ", playerID, text, r, g, b));
            Player p = Players.ById(playerID);
            if (p != null)
                Popup.Show(p, Clip(text), new Color(r, g, b), 1.4f);
        }

        /// Emergency meeting, once per fight per caller: every living player is warped
        /// back to their spawn point by their own client, and the caller heals 30% of
        /// max health.
        public static void Meeting(Player caller)
        {
            NetworkingManager.RPC(typeof(Net), nameof(RPC_Meeting), caller.playerID);
        }

        [UnboundRPC]
        private static void RPC_Meeting(int playerID)
        {
            DevTools.Log("RPC_Meeting " + string.Join(", ", playerID));
            Player p = Players.ById(playerID);
            if (p == null || !Fight.Active || !Holder.Of(p).Has("EmergencyMeeting"))
                return;
            // A repeat from the same caller within the current Fight.Counter returns here, so a
            // duplicate RPC does nothing.
            if (meetingFight.TryGetValue(playerID, out int lastFight) && lastFight == Fight.Counter)
                return;
            meetingFight[playerID] = Fight.Counter;

            Popup.Show(p, "EMERGENCY MEETING", new Color(1f, 0.25f, 0.25f), 2.5f);
            SpawnPoint[] spawns = MapManager.instance.GetSpawnPoints();
            // Warping is skipped unless there is a spawn point for every player, because each
            // player uses the spawn at its own list index.
            if (spawns != null && spawns.Length >= PlayerManager.instance.players.Count)
            {
                foreach (Player q in PlayerManager.instance.players)
                {
                    // Each client warps only its own living players.
                    if (q.data.dead || !q.data.view.IsMine)
                        continue;
                    SpawnPoint spawn = spawns[PlayerManager.instance.players.IndexOf(q)];
                    Warp.To(q, spawn.localStartPos);
                }
            }

            // Heals the caller for 30% of max health if still alive, even when the warp was
            // skipped.
            if (!p.data.dead)
                p.data.healthHandler.Heal(p.data.maxHealth * 0.3f);
        }

        /// id -> last fight it was cast in. A second cast in the same fight does nothing.
        private static readonly Dictionary<int, int> meetingFight = new Dictionary<int, int>();
    }

    public static class Players
    {
        /// <summary>
        /// Linear search over the player list that returns null for an unknown id, which every
        /// handler above checks.
        /// </summary>
        public static Player ById(int id)
        {
            foreach (Player p in PlayerManager.instance.players)
                if (p.playerID == id)
                    return p;
            return null;
        }
    }
}
