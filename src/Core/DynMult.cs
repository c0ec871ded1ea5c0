using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrainrotCards.Core
{
    // Multiplier applied to a stat through the getter/setter the caller passes in.
    // `applied` remembers the last factor, so Set(x) first undoes the old factor and then
    // applies the new one, and `Reset` puts the stat back to its unmultiplied value.
    public class DynMult
    {
        /// <summary>
        /// The stat is read and written only through these delegates, so a tracker never holds the
        /// stat's value itself.
        /// </summary>
        private readonly Func<float> get;
        private readonly Action<float> set;
        /// <summary>
        /// Factor currently baked into the stat. It starts at 1, meaning the stat is unmultiplied.
        /// </summary>
        private float applied = 1f;

        public DynMult(Player owner, Func<float> get, Action<float> set)
        {
            this.get = get;
            this.set = set;
            if (owner == null) return;
            // Each owner keeps weak references to its trackers, so this registry does not keep an
            // effect's trackers alive.
            if (!registry.TryGetValue(owner, out List<WeakReference> list))
                registry[owner] = list = new List<WeakReference>();
            // Dead entries are pruned only here, when a new tracker is created for the same owner.
            list.RemoveAll(w => !w.IsAlive);
            list.Add(new WeakReference(this));
        }

        private static readonly Dictionary<Player, List<WeakReference>> registry =
            new Dictionary<Player, List<WeakReference>>();

        // Stats start again from their base values, so the trackers forget their old factors
        // instead of undoing them.
        internal static void ForgetAll(Player owner)
        {
            // Only the factor is forgotten; the stat is not written, because it has already been
            // rebuilt from its base.
            if (owner == null || !registry.TryGetValue(owner, out List<WeakReference> list)) return;
            foreach (WeakReference w in list)
                if (w.Target is DynMult m) m.applied = 1f;
        }

        public float Current => applied;

        public void Set(float factor)
        {
            // The floor of 0.05 keeps `applied` above zero, so the division in the write never
            // divides by zero.
            factor = Mathf.Max(0.05f, factor);
            // Repeating the same factor, for example from an Update loop, is a no-op.
            if (Mathf.Approximately(factor, applied)) return;
            set(get() / applied * factor);
            applied = factor;
        }

        public void Reset() { Set(1f); }
    }
}
