/*
 * Moves players: Warp.To teleports a player through walls and stops them, using Velocity, which
 * reads and writes PlayerVelocity's velocity field by reflection.
 */
using System.Reflection;
using HarmonyLib;
using UnityEngine;

namespace BrainrotCards.Core
{
    public static class Warp
    {
        // noclip collision - PlayerCollision.IgnoreWallForFrames lets the player be
        // warped through a wall. Velocity is zeroed so nothing carries.
        public static void To(Player p, Vector2 pos)
        {
            p.GetComponent<PlayerCollision>()?.IgnoreWallForFrames(2);
            p.transform.position = pos;
            Velocity.Set(p, Vector2.zero);
        }
    }

    public static class Velocity
    {
        // velocity can be read/written directly - it is plain reflection on the field
        private static readonly FieldInfo velField = AccessTools.Field(typeof(PlayerVelocity), "velocity");

        public static Vector2 Get(Player p) => (Vector2)velField.GetValue(p.data.playerVel);
        public static void Set(Player p, Vector2 v) => velField.SetValue(p.data.playerVel, v);
    }
}
