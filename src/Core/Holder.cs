/*
 * Keeps card counts per player and is attached on demand by Of. Add and Remove change a count by
 * one. Has, Count and HasAny read the counts, and HasAny also matches them against CardTags.
 */
using System.Collections.Generic;
using UnboundLib;
using UnityEngine;

namespace BrainrotCards.Core
{
    /// Per-player list of owned cards, kept as a count per card id so stacking two
    /// identical cards works without each card fighting over a single field.
    public class Holder : MonoBehaviour
    {
        public Player player;
        public CharacterData data;
        private readonly Dictionary<string, int> cards = new Dictionary<string, int>();

        public static Holder Of(Player p)
        {
            // Adds the component on first lookup, so any player can be queried; a null player
            // gives null.
            return p == null ? null : p.gameObject.GetOrAddComponent<Holder>();
        }

        private void Awake()
        {
            player = GetComponent<Player>();
            data = GetComponent<CharacterData>();
        }

        public int Count(string id)
        {
            return cards.TryGetValue(id, out int n) ? n : 0;
        }

        public bool Has(string id)
        {
            return Count(id) > 0;
        }

        public bool HasAny(string tag)
        {
            foreach (KeyValuePair<string, int> kv in cards)
                if (kv.Value > 0 && CardTags.Has(kv.Key, tag))
                    return true;
            return false;
        }

        internal void Add(string id)
        {
            cards[id] = Count(id) + 1;
        }

        internal void Remove(string id)
        {
            // Never drops below zero, and the key stays with a zero count, which HasAny skips.
            cards[id] = Mathf.Max(0, Count(id) - 1);
        }

        public bool IsMine => data != null && data.view != null && data.view.IsMine;
        /// <summary>
        /// Alive also needs isPlaying, so a player who is not in play counts as not alive even when
        /// not dead.
        /// </summary>
        public bool Alive => data != null && !data.dead && data.isPlaying;
    }
}
