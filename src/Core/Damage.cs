using UnityEngine;
using UnboundLib;
using BrainrotCards.Effects;

namespace BrainrotCards.Core
{
    /// <summary>
    /// Damage modifier with attacker and victim and source distance. Keeps the attacker
    /// reference so harmful effects can be attributed. Returning false deletes the whole hit.
    /// </summary>
    public static class Damage
    {
        public const float CloseRange = 6f;

        // True while Raw() deals its own hit, so extra hits skip the modifier.
        public static bool Bypass;

        /// <summary>Pure curse damage: full amount, no bullet.</summary>
        public static void Raw(Player target, float amount, Player attacker = null)
        {
            // While Bypass is set, Modify returns at once, so curse damage is not rescaled by any
            // card. The finally block clears it even if the damage call throws.
            Bypass = true;
            try { target.data.healthHandler.CallTakeDamage(Vector2.down * amount, target.transform.position, null, attacker, true); }
            finally { Bypass = false; }
        }

        public static bool Modify(HealthHandler targetHealth, Player attacker, ProjectileHit bullet, ref Vector2 damage)
        {
            // Zero-damage hits pass through unchanged and apply no statuses.
            if (Bypass || damage == Vector2.zero) return true;
            var target = targetHealth.GetComponent<Player>();
            if (target == null) return true;

            // A blocking victim is left to the game's own block handling.
            if (target.data.block.IsBlocking()) return true;

            var targetHolder = Holder.Of(target);

            // Publix Subs: fully protected while in the deli line.
            if (targetHolder.Has("PublixSub") && PublixSubEffect.InDeliLine(target)) return false;
            // Modifiers multiply. For example, a Gigachad victim (0.8) hit at close range by a
            // Gator Bite attacker (1.5) takes 0.8 × 1.5 = 1.2 times the damage.
            float m = 1f;

            // Retirement Community: take -30% damage while the victim is still
            // (move speed magnitude under 1.5 units/s).
            if (targetHolder.Has("RetirementCommunity"))
                if (Velocity.Get(target).magnitude < 1.5f) m *= 0.7f;

            // Self-hits and hits without an attacker get only the victim-side reductions above.
            if (attacker != null && attacker != target)
            {
                var a = Holder.Of(attacker);
                float dist = Vector2.Distance(attacker.transform.position, target.transform.position);

                // Gigachad: take -20% damage from close range.
                if (targetHolder.Has("Gigachad") && dist < CloseRange) m *= 0.8f;

                var s = attacker.GetComponent<Status>();
                if (s != null) m *= s.OutgoingDamageMult;

                var bt = bullet != null ? bullet.GetComponent<BulletTag>() : null;
                if (bt != null)
                {
                    DevTools.Log($"bullet tag: bounces {bt.Bounces} (start {bt.initialReflects}), stored bonus {bt.bonus:0.00}");
                    // Each bounce adds 25%, so 2 bounces give 1.5 times the damage.
                    if (a.Has("OhioFinalBoss")) m *= 1f + 0.25f * bt.Bounces;
                    if (a.Has("Mitochondria"))  m *= 1f + bt.bonus;
                }

                bool close = dist < CloseRange;
                if (a.Has("GatorBite") && close) m *= 1.5f;

                var ts = target.GetComponent<Status>();
                // The multiplier reads SunMarked before this hit applies the mark below. The first
                // hit on an unmarked target is 0.9, and hits inside the 3 s mark are 1.6.
                if (a.Has("Sunburn")) m *= ts != null && ts.SunMarked ? 1.6f : 0.9f;

                if (a.Has("TeamOhio") && targetHolder.HasAny(CardTags.Florida)) m *= 1.25f;
                if (a.Has("TeamFlorida") && targetHolder.HasAny(CardTags.Ohio)) m *= 1.25f;
                if (a.Has("LeeroyJenkins") && Fight.Elapsed < 3f) m *= 1.6f;
                if (a.Has("FloridaMan") && FloridaManEffect.GoodRoll(attacker)) m *= 2f;

                var sig = attacker.GetComponent<SigmaEffect>();
                if (sig != null) m *= sig.DamageMult;

                // Cleveland Sports Fan: +12% per card copy per round the attacker has lost.
                if (a.Has("ClevelandSportsFan"))
                {
                    Fight.RoundsLost.TryGetValue(attacker.playerID, out int lost);
                    // A missing entry counts as 0 lost rounds. For example, 2 lost rounds with 2
                    // copies give 1 + 0.12 × 2 × 2 = 1.48.
                    m *= 1f + 0.12f * lost * a.Count("ClevelandSportsFan");
                }

                // Statuses are applied after the multiplier is set, so they only affect later
                // hits.
                if (a.Has("GatorBite") && close) Net.ApplyStatus(target, StatusKind.JumpLock, 1.5f);
                if (a.Has("Sunburn")) Net.ApplyStatus(target, StatusKind.SunMark, 3f);
                if (a.Has("Ligma")) Net.ApplyStatus(target, StatusKind.Inverted, 1.5f);
                // Emotional is no longer sent once the target has 6 stacks.
                if (a.Has("EmotionalDamage") && (ts == null || ts.emotionalStacks < 6))
                    Net.ApplyStatus(target, StatusKind.Emotional, 0f);

                var cb = attacker.GetComponent<CartoonBonkEffect>();
                // TryUse is called only when the attacker has the effect, and Squash is applied
                // only if it returns true.
                if (cb != null && cb.TryUse()) Net.ApplyStatus(target, StatusKind.Squash, 3f);
            }

            if (m != 1f) DevTools.Log($"damage {target.playerID}<-{(attacker != null ? attacker.playerID : -1)} x{m:0.00} ({damage.magnitude:0.0} -> {damage.magnitude * m:0.0})");
            damage *= m;
            return true;
        }
    }
}
