/*
 * Static lookup from a card id to a set of tag strings, filled by Set and queried by Has.
 */
using System.Collections.Generic;

namespace BrainrotCards.Core
{
    /// Free-form tags per card id, read by Holder.HasAny.
    public static class CardTags
    {
        public const string Ohio = "Ohio";
        public const string Florida = "Florida";

        private static readonly Dictionary<string, HashSet<string>> tags = new Dictionary<string, HashSet<string>>();

        public static void Set(string id, params string[] t)
        {
            // Replaces any earlier tags for the id, and duplicate tags collapse into one entry in
            // the set.
            tags[id] = new HashSet<string>(t);
        }

        public static bool Has(string id, string tag)
        {
            return tags.TryGetValue(id, out HashSet<string> set) && set.Contains(tag);
        }
    }
}
