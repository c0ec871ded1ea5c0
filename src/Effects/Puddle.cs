/*
 * Spawns short-lived orange puddles that damage players standing on them. Spawn builds the object
 * and sets its timing. Update fades the puddle and deals damage every half second until it is
 * three seconds old or the fight ends. A static count limits how many puddles exist at once.
 */
using System.Collections.Generic;
using BrainrotCards.Core;
using UnityEngine;
using WillsWackyManagers.Utils;

namespace BrainrotCards.Effects
{
    public class Puddle : MonoBehaviour
    {
        private const float Life = 3f;
        private const float Radius = 1.6f;
        private const float TickEvery = 0.5f;
        private const float DamagePerTick = 6f;
        private static int alive;

        private Player owner;
        private float born;
        private float nextTick;
        private SpriteRenderer sr;

        public static void Spawn(Vector2 pos, Player owner)
        {
            // alive rises here and falls in OnDestroy, so while 40 puddles exist, new spawns are
            // dropped without notice.
            if (alive >= 40) { return; }
            DevTools.Log($"puddle at {pos}");
            var go = new GameObject("LakeEriePuddle");
            go.transform.position = new Vector3(pos.x, pos.y, -1f);
            go.transform.localScale = new Vector3(3.2f, 1.28f, 1f);
            var p = go.AddComponent<Puddle>();
            p.owner = owner;
            p.born = Time.time;
            p.nextTick = Time.time + TickEvery;
            p.sr = go.AddComponent<SpriteRenderer>();
            p.sr.sprite = Fx.Circle;
            p.sr.sortingOrder = 300;
            alive++;
        }

        private void OnDestroy() { alive--; }

        private static readonly Dictionary<int, float> lastBurn = new Dictionary<int, float>();

        private void Update()
        {
            float age = (Time.time - born) / Life;
            if (age >= 1f || !Fight.Active)
            {
                Destroy(gameObject);
                return;
            }
            // pulse swings between 0.7 and 1.0 and flickers the green channel. Alpha fades as 0.75
            // x (1 - age squared); at half life that is 0.75 x 0.75, about 0.56.
            float pulse = 0.85f + 0.15f * Mathf.Sin(Time.time * 25f + born);
            sr.color = new Color(1f, 0.45f * pulse, 0.05f, 0.75f * (1f - age * age));
            if (Time.time < nextTick) { return; }
            // Adding TickEvery keeps ticks on a fixed schedule. A frame that lags past several
            // ticks deals only one, and the following frames catch up. Ticks fall at 0.5 to 2.5
            // seconds of life, so a puddle deals at most five ticks, or 30 damage.
            nextTick += TickEvery;
            foreach (var player in PlayerManager.instance.players)
            {
                // Only players whose view IsMine on this client are damaged, so each client
                // applies puddle damage to its own players.
                if (player.data.dead || !player.data.view.IsMine) { continue; }
                var d = (Vector2)(player.transform.position - transform.position);
                // The hit test is a box reaching 1.6 to each side and 1.5 up or down, not a
                // circle.
                if (Mathf.Abs(d.x) < Radius && Mathf.Abs(d.y) < 1.5f)
                {
                    // lastBurn is static and keyed by playerID, so puddles that overlap and tick
                    // within 0.45 seconds hit a player only once. Because 0.45 is under the 0.5
                    // tick, a single puddle still hits on every tick.
                    if (lastBurn.TryGetValue(player.playerID, out float t0) && Time.time - t0 < 0.45f)
                    { continue; }
                    lastBurn[player.playerID] = Time.time;
                    Damage.Raw(player, DamagePerTick, owner);
                }
            }
        }
    }
}
