/*
 * Harmony patches hook game methods to drive card effects. A prefix and postfix around the bullet
 * hit RPC hold the projectile in CurrentBullet only while the hit resolves, so the damage prefix
 * can pass it to Damage.Modify; the same postfix spawns a puddle on wall hits. Death prefixes
 * record whether the player was alive, so OnDeath acts once per real death. Other patches clear
 * multipliers on reset, invert input, block jumps and stop shooting.
 */
using System;
using HarmonyLib;
using UnboundLib;
using UnityEngine;

namespace BrainrotCards.Core
{
    [HarmonyPatch]
    internal static class Patches
    {
        /// <summary>
        /// Non-null only between DoHitPrefix and DoHitPostfix, so damage dealt outside a bullet hit
        /// sees null.
        /// </summary>
        internal static ProjectileHit CurrentBullet;

        // remember which projectile is being resolved so damage code can read it
        [HarmonyPatch(typeof(ProjectileHit), "RPCA_DoHit")]
        [HarmonyPrefix]
        private static void DoHitPrefix(ProjectileHit __instance)
        {
            CurrentBullet = __instance;
        }

        [HarmonyPatch(typeof(ProjectileHit), "RPCA_DoHit")]
        [HarmonyPostfix]
        private static void DoHitPostfix(ProjectileHit __instance, Vector2 hitPoint, int viewID, int colliderID, bool wasBlocked)
        {
            // Cleared first, so it is already null even if the code below throws.
            CurrentBullet = null;
            if (viewID != -1)
                DevTools.Log($"bullet hit view {viewID} blocked={wasBlocked}");

            // Exceptions are logged and not rethrown, so a failing effect cannot break the hit
            // postfix.
            try
            {
                // wall hit with Lake Erie Fire leaves a puddle
                if (viewID == -1 && colliderID != -1 && __instance.ownPlayer != null && Holder.Of(__instance.ownPlayer).Has("LakeErieFire"))
                    Effects.Puddle.Spawn(hitPoint, __instance.ownPlayer);
            }
            catch (Exception e)
            {
                BrainrotPlugin.Log.LogError(e);
            }
        }

        [HarmonyPatch(typeof(HealthHandler), "RPCA_Die")]
        [HarmonyPrefix]
        private static void DiePrefix(HealthHandler __instance, out bool __state)
        {
            // __state carries the alive flag from prefix to postfix; a player who was already dead
            // gets false and OnDeath returns early, so a repeated death call pays out nothing.
            __state = !__instance.GetComponent<CharacterData>().dead;
        }

        [HarmonyPatch(typeof(HealthHandler), "RPCA_Die")]
        [HarmonyPostfix]
        private static void DiePostfix(HealthHandler __instance, bool __state)
        {
            OnDeath(__instance, __state);
        }

        [HarmonyPatch(typeof(HealthHandler), "RPCA_Die_Phoenix")]
        [HarmonyPrefix]
        private static void PhoenixPrefix(HealthHandler __instance, out bool __state)
        {
            __state = !__instance.GetComponent<CharacterData>().dead;
        }

        [HarmonyPatch(typeof(HealthHandler), "RPCA_Die_Phoenix")]
        [HarmonyPostfix]
        private static void PhoenixPostfix(HealthHandler __instance, bool __state)
        {
            OnDeath(__instance, __state);
        }

        // fires on every client per death; Vine Boom only pays out on the killer's
        // own instance.
        private static void OnDeath(HealthHandler hh, bool wasAlive)
        {
            if (!wasAlive)
                return;
            DevTools.Log("death: player " + hh.GetComponent<CharacterData>().player.playerID);
            try
            {
                CharacterData data = hh.GetComponent<CharacterData>();
                Player deadPlayer = data.player;

                // Free Real Estate: the dead player's max ammo and max health grow
                // with each copy held.
                int copies = Holder.Of(deadPlayer).Count("FreeRealEstate");
                if (copies > 0)
                {
                    // The ammo gain is clamped to 1..90, so 88 max ammo with 3 copies becomes 90.
                    GunAmmo gunAmmo = data.weaponHandler.gun.GetComponentInChildren<GunAmmo>();
                    if (gunAmmo != null)
                        gunAmmo.maxAmmo = Mathf.Clamp(gunAmmo.maxAmmo + copies, 1, 90);
                    // Multiplies by 1.05 per copy, so two copies give about 1.1025 times max
                    // health.
                    data.maxHealth *= Mathf.Pow(1.05f, copies);

                    Popup.Show(deadPlayer, "it's free real estate", new Color(0.8f, 0.7f, 0.4f), 2f);
                }

                Player killer = data.lastSourceOfDamage;
                // Only the killer's own client passes the IsMine check, so the shove and heal RPCs
                // are sent once and not from every client.
                if (killer != null && killer != deadPlayer
                    && !killer.data.dead && Holder.Of(killer).Has("VineBoom")
                    && killer.data.view.IsMine)
                {
                    Net.Shove(killer.transform.position, radius: 10f, force: 3500f, sourceID: killer.playerID,
                              text: "*VINE BOOM*");
                    Net.Heal(killer, 0.25f);
                }
            }
            catch (Exception e)
            {
                BrainrotPlugin.Log.LogError(e);
            }
        }

        [HarmonyPatch(typeof(Player), "FullReset")]
        [HarmonyPrefix]
        private static void FullResetPrefix(Player __instance)
        {
            // Clears the player's DynMult state before the game resets the player.
            DynMult.ForgetAll(__instance);
        }

        // input reversal - PlayerMovement reads GeneralInput's `direction` every
        // frame, so flipping x after Update is enough
        [HarmonyPatch(typeof(GeneralInput), "Update")]
        [HarmonyPostfix]
        private static void InputPostfix(GeneralInput __instance)
        {
            Status s = __instance.GetComponent<Status>();
            // Only x is negated, while y and z pass through unchanged.
            if (s != null && s.Inverted)
                __instance.direction = new Vector3(-__instance.direction.x, __instance.direction.y, __instance.direction.z);
        }

        // jump lock - only the normal (non-forced) jump path is blocked; forced jumps
        // still go through
        [HarmonyPatch(typeof(PlayerJump), nameof(PlayerJump.Jump))]
        [HarmonyPrefix]
        private static bool JumpPrefix(PlayerJump __instance, bool forceJump)
        {
            if (forceJump)
                return true;
            Status s = __instance.GetComponent<Status>();
            // Players without a Status component can always jump.
            return s == null || !s.JumpLocked;
        }

        // Publix sub - a player standing in the deli line can't shoot; Gun.Attack
        // bails out entirely for them.
        [HarmonyPatch(typeof(Gun), nameof(Gun.Attack))]
        [HarmonyPrefix]
        private static bool AttackPrefix(Gun __instance, ref bool __result)
        {
            // Falls back to a parent Player when the gun's player field is unset.
            Player owner = __instance.player != null ? __instance.player : __instance.GetComponentInParent<Player>();
            if (owner != null && Effects.PublixSubEffect.InDeliLine(owner))
            {
                // Returning false skips the original Attack, and the false in __result is what its
                // caller receives.
                __result = false;
                return false;
            }
            return true;
        }
    }

    /// Routes every damage call through Damage.Modify, together with the bullet
    /// currently being resolved, if any.
    [HarmonyPatch]
    internal static class DamagePatch
    {
        // CurrentBullet is set by the DoHit prefix above
        [HarmonyPatch(typeof(HealthHandler), nameof(HealthHandler.CallTakeDamage))]
        [HarmonyPrefix]
        [HarmonyPriority(Priority.Low)]
        private static bool CallTakeDamagePrefix(HealthHandler __instance, ref Vector2 damage, Player damagingPlayer)
        {
            // Low priority lets other prefixes on CallTakeDamage run first; Damage.Modify may
            // change damage by ref, and its return value decides whether the original runs.
            try
            {
                return Damage.Modify(__instance, damagingPlayer, Patches.CurrentBullet, ref damage);
            }
            catch (Exception e)
            {
                // On an exception the original still runs, so the damage is not dropped.
                BrainrotPlugin.Log.LogError(e);
                return true;
            }
        }
    }
}
