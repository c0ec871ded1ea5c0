/*
 * Card effects, each a CardEffect subclass that reacts to fight start and end, Unity update
 * callbacks, or events on the player's data such as damage taken, jumps, blocks and shots. Most
 * effects scale their strength by holder.Count for their card name. Stat changes go through
 * DynMult trackers, so they can be undone with Reset when a fight ends or the component is
 * destroyed. Random choices come from Fight.Rng(player, n) with a fixed number per use, and
 * actions that deal damage, shove or broadcast are mostly gated on IsMine. BulletTagger attaches
 * one shared BulletTag per bullet for the shot-based effects.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using BrainrotCards.Core;
using Photon.Pun;
using UnityEngine;

namespace BrainrotCards.Effects
{
    public class CornMazeEffect : CardEffect
    {
        private DarknessOverlay overlay;
        /// <summary>
        /// The overlay is created only for the owning client in an online game; otherwise it stays
        /// null, which the check in OnDestroy covers.
        /// </summary>
        private void Start() { if (IsMine && !PhotonNetwork.OfflineMode) overlay = DarknessOverlay.Create(player); }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (overlay != null) Destroy(overlay.gameObject);
        }
    }

    // Humidity: the longer a fight drags on, the slower you move and reload.
    public class HumidityEffect : CardEffect
    {
        private DynMult move, reload;
        protected override void Awake()
        {
            base.Awake();
            // DynMult divides out its last factor before applying the new one, so changes made
            // elsewhere to movementSpeed survive: speed 1.0 with Set(0.8) gives 0.8, and a later
            // Set(0.6) gives 0.8 / 0.8 * 0.6 = 0.6.
            move = new DynMult(player, () => data.stats.movementSpeed, v => data.stats.movementSpeed = v);
            reload = new DynMult(player, () => gunAmmo.reloadTimeMultiplier,
                v => gunAmmo.reloadTimeMultiplier = v);
        }
        protected override void OnFightStart() { Popup.Show(player, "it's so humid", new Color(0.5f, 0.8f, 0.6f), 1.5f); }
        private void Update()
        {
            // t ramps from 0 to 1 over the first 40 seconds and is then multiplied by the stack
            // count; outside a fight it is 0, so both trackers return to factor 1. For example, 20
            // seconds in with 2 stacks gives 0.5 * 2 = 1.0.
            float t = Fight.Active ? Mathf.Clamp01(Fight.Elapsed / 40f) * holder.Count("Humidity") : 0f;
            // The cap of 1.5 limits movement to a factor of 1 - 0.6 = 0.4 and the reload
            // multiplier to 1.6.
            t = Mathf.Min(t, 1.5f);
            move.Set(Mathf.Max(0.1f, 1f - 0.4f * t));
            reload.Set(1f + 0.4f * t);
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Reset divides out whatever factor is still applied, so the stats are restored even
            // if the effect is removed mid-fight.
            move.Reset();
            reload.Reset();
        }
    }

    // Windows XP: a periodic one-second freeze.
    public class WindowsXPEffect : CardEffect
    {
        private float next;
        /// <summary>
        /// The first freeze comes 8 seconds after fight start, offset by 0.7 seconds per playerID
        /// so that holders do not freeze together; later freezes follow every 15 seconds.
        /// </summary>
        protected override void OnFightStart() { next = Fight.StartTime + 8f + 0.7f * player.playerID; }
        private void Update()
        {
            // Only the owning client stuns and broadcasts, so each freeze happens once.
            if (!IsMine || !Playing || Time.time < next) return;
            next = Time.time + 15f;
            data.stunHandler.AddStun(1f);
            Net.Say(player, "(Not Responding)", new Color(0.4f, 0.6f, 1f));
        }
    }

    // Lag: every few seconds, warp back to where you were a second ago.
    public class LagSpikeEffect : CardEffect
    {
        /// <summary>
        /// Position samples are stored with their timestamp, oldest first, so the front of the
        /// queue is the position from about one second ago.
        /// </summary>
        private readonly Queue<(float, Vector2)> history = new Queue<(float, Vector2)>();
        private float next;
        private int n;
        /// <summary>
        /// Clearing drops positions from the previous round, and resetting n restarts the seed
        /// sequence, so each round's warps draw on seeds 3300, 3301, and so on.
        /// </summary>
        protected override void OnFightStart() { history.Clear(); n = 0; Schedule(); }
        private void Schedule()
        {
            System.Random r = Fight.Rng(player, 3300 + n++);
            // The next warp is due 6 to 10 seconds from now.
            next = Time.time + 6f + (float)r.NextDouble() * 4f;
        }
        private void FixedUpdate()
        {
            if (!IsMine || !Playing) return;
            history.Enqueue((Time.time, player.transform.position));
            // Samples older than one second are discarded. The first expired sample found once a
            // warp is due becomes the target, so no warp can happen until at least a second of
            // history has built up after a clear.
            while (history.Count > 0 && history.Peek().Item1 < Time.time - 1f)
            {
                (float, Vector2) old = history.Dequeue();
                if (Time.time >= next)
                {
                    Schedule();
                    Warp.To(player, old.Item2);
                    Net.Say(player, "lag", new Color(1f, 0.3f, 0.3f));
                    // The history is cleared after a warp so that positions from before the jump
                    // are never reused as a later target.
                    history.Clear();
                    break;
                }
            }
        }
    }

    // Airborne too long: burn damage every second.
    public class TouchGrassEffect : CardEffect
    {
        private float nextTick;
        private bool warned;
        private void Update()
        {
            if (!IsMine || !Playing) return;
            // Being grounded, or within the first second airborne, resets the timer to 0. This
            // makes the first burn land immediately once the player has been airborne for a full
            // second.
            if (data.isGrounded || data.sinceGrounded < 1f) { nextTick = 0f; warned = false; return; }
            if (!warned) { warned = true; Net.Say(player, "touch grass", new Color(0.4f, 0.9f, 0.3f)); }
            if (Time.time >= nextTick)
            {
                nextTick = Time.time + 1f;
                DevTools.Log($"touch grass burn: airborne {data.sinceGrounded:0.0}s");
                // Each tick deals 3% of max health per stack; with 100 max health and 2 stacks
                // that is 6 damage per second.
                Damage.Raw(player, data.maxHealth * 0.03f * holder.Count("TouchGrass"));
            }
        }
    }

    // Florida Man: at round start a 50/50 headline plays — good = speed boost,
    // bad = self-damage + shove.
    public class FloridaManEffect : CardEffect
    {
        private DynMult move;

        /// <summary>
        /// The good or bad outcome uses seed 24, separate from the seed 240 that picks the headline
        /// text, and as a static method it can be called for any player.
        /// </summary>
        public static bool GoodRoll(Player p) => Fight.Rng(p, 24).NextDouble() < 0.5;

        private static readonly string[] Good = { "FLORIDA MAN WRESTLES GATOR, WINS",
            "FLORIDA MAN OUTRUNS POLICE ON A LAWNMOWER", "FLORIDA MAN BENCH PRESSES A MANATEE" };
        private static readonly string[] Bad = { "FLORIDA MAN LIGHTS FIREWORK INDOORS",
            "FLORIDA MAN MICROWAVES A FIRE EXTINGUISHER", "FLORIDA MAN HUGS A TRANSFORMER" };

        protected override void Awake()
        {
            base.Awake();
            move = new DynMult(player, () => data.stats.movementSpeed, v => data.stats.movementSpeed = v);
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            move.Reset();
        }
        protected override void OnFightEnd() { move.Reset(); }
        protected override void OnFightStart() { StartCoroutine(Headline()); }

        private IEnumerator Headline()
        {
            // After the 0.6-second delay the fight may already be over, so the roll is skipped if
            // the player is no longer Playing.
            yield return new WaitForSeconds(0.6f);
            if (!Playing) yield break;
            System.Random r = Fight.Rng(player, 240);
            if (GoodRoll(player))
            {
                // The 1.5x speed lasts until OnFightEnd or OnDestroy resets the tracker.
                move.Set(1.5f);
                Popup.Show(player, Good[r.Next(Good.Length)], new Color(0.3f, 1f, 0.5f), 2.5f);
            }
            else
            {
                Popup.Show(player, Bad[r.Next(Bad.Length)], new Color(1f, 0.4f, 0.2f), 2.5f);
                // The headline shows on every instance, but only the owner takes half its max
                // health as damage and sends the shove (radius 7, force 3500).
                if (IsMine)
                {
                    Damage.Raw(player, data.maxHealth * 0.5f);
                    Net.Shove(player.transform.position, 7f, 3500f, player.playerID, "BOOM");
                }
            }
        }
    }

    // Hurricane season: periodic gust blowing every local player and every bullet the same way.
    public class HurricaneEffect : CardEffect
    {
        private float nextGust;
        private int gustIndex;
        protected override void OnFightStart()
        {
            gustIndex = 0;
            // The first gust comes 8 seconds after fight start, offset by 0.5 seconds per
            // playerID. Adding 8 to nextGust, rather than to Time.time, keeps gusts on a fixed
            // cadence from the start.
            nextGust = Fight.StartTime + 8f + 0.5f * player.playerID;
        }
        private void Update()
        {
            if (!Fight.Active || Time.time < nextGust) return;
            nextGust += 8f;
            gustIndex++;
            // Each gust uses its own seed, 2601, 2602, and so on, for a full-circle angle.
            float angle = (float)Fight.Rng(player, 2600 + gustIndex).NextDouble() * Mathf.PI * 2f;
            // Halving the vertical part before normalizing tilts gusts toward horizontal: 45
            // degrees gives (0.707, 0.354), which normalizes to (0.894, 0.447).
            Vector2 dir = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle) * 0.5f).normalized;
            float stacks = holder.Count("HurricaneSeason");
            Popup.Show(player, dir.x >= 0f ? "HURRICANE >>>" : "<<< HURRICANE", new Color(0.6f, 0.85f, 1f), 1.6f);
            // This Update has no IsMine check, so the force is applied only to players whose view
            // is owned locally, as the test below requires.
            foreach (Player p in PlayerManager.instance.players)
            {
                if (!p.data.dead && p.data.view.IsMine)
                    p.data.healthHandler.TakeForce(dir * 3000f * stacks, ForceMode2D.Impulse, true, true, 0.3f);
            }
            // Every MoveTransform in the scene gets the same velocity push of 25 per stack,
            // whoever owns it.
            foreach (MoveTransform m in Object.FindObjectsOfType<MoveTransform>())
                m.velocity += (Vector3)(dir * 25f * stacks);
        }
    }

    public class BathSaltsEffect : CardEffect
    {
        protected override void Awake()
        {
            base.Awake();
            // Subscribing in Awake and unsubscribing in OnDestroy keeps the handler from running
            // on a destroyed component.
            data.stats.WasDealtDamageAction += OnHit;
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            data.stats.WasDealtDamageAction -= OnHit;
        }
        private void OnHit(Vector2 dmg, bool selfDamage)
        {
            // Only damage from others during play grants the 3-second SpeedUp status.
            if (!selfDamage && Playing) Status.Of(player).Apply(StatusKind.SpeedUp, 3f);
        }
    }

    // Holders stand in the deli line during the opening seconds of a fight.
    public class PublixSubEffect : CardEffect
    {
        public const float Seconds = 2f;

        /// <summary>
        /// This static query uses Holder.Of(p), so it can be asked about any player; it is true
        /// only in the first 2 seconds of an active fight.
        /// </summary>
        public static bool InDeliLine(Player p)
        {
            return Fight.Active && Fight.Elapsed < Seconds && Holder.Of(p).Has("PublixSub");
        }

        protected override void OnFightStart()
        {
            Popup.Show(player, "deli line...", new Color(0.4f, 0.8f, 0.4f), 2f);
        }
    }

    // Skibidi: sharp grounded direction reversals (dop dop yes yes) give a small pop in the new direction.
    public class SkibidiEffect : CardEffect
    {
        private float lastDir;
        private float cooldownUntil;

        private void Update()
        {
            if (!IsMine || !Playing || data.input == null) return;
            float ix = data.input.direction.x;
            // Input is reduced to -1, 0 or 1 with a 0.5 dead zone.
            float dir = Mathf.Abs(ix) > 0.5f ? Mathf.Sign(ix) : 0f;
            // lastDir is updated only by non-zero input, so left, then neutral, then right still
            // counts as a reversal; the player must be grounded and out of cooldown.
            if (dir != 0f && lastDir != 0f && dir != lastDir && data.isGrounded
                && Time.time > cooldownUntil)
            {
                // The pop is an impulse of 2200 in the new direction plus 300 upward, followed by
                // a 0.7-second cooldown.
                data.healthHandler.TakeForce(new Vector2(dir * 2200f, 300f),
                    ForceMode2D.Impulse, true, false, 0f);
                cooldownUntil = Time.time + 0.7f;
                if (Random.value < 0.35f) Net.Say(player, "dop dop yes yes", new Color(1f, 0.9f, 0.3f));
            }
            if (dir != 0f) lastDir = dir;
        }
    }

    // Big Chungus: slowly grows each hit taken this round.
    public class BigChungusEffect : CardEffect
    {
        private int hits;
        private DynMult size, maxHp;
        /// <summary>
        /// The method is looked up by name once for all instances. It can be null, which is why the
        /// call in Apply uses the null-conditional operator.
        /// </summary>
        private static readonly MethodInfo configure =
            HarmonyLib.AccessTools.Method(typeof(CharacterStatModifiers), "ConfigureMassAndSize");

        protected override void Awake()
        {
            base.Awake();
            size = new DynMult(player, () => data.stats.sizeMultiplier, v => data.stats.sizeMultiplier = v);
            maxHp = new DynMult(player, () => data.maxHealth, v => data.maxHealth = v);
            data.stats.WasDealtDamageAction += OnHit;
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            data.stats.WasDealtDamageAction -= OnHit;
            // Apply(0) puts size and max health back to factor 1 and recomputes mass before the
            // component goes away.
            Apply(0);
        }
        private void OnHit(Vector2 dmg, bool selfDamage)
        {
            // Growth stops at 10 hits, and self-damage and hits outside play are ignored.
            if (selfDamage || !Playing || hits >= 10) return;
            // Each hit adds the stack count: with 3 stacks the steps are 3, 6, 9 and then 10 after
            // the cap.
            Apply(hits + holder.Count("BigChungus"));
            // The popup appears only when hits lands exactly on 5 after a step, as it does with
            // one stack.
            if (hits == 5) Popup.Show(player, "BIG CHUNGUS", new Color(0.7f, 0.6f, 0.5f), 1.4f);
        }
        protected override void OnFightStart() { Apply(0); }
        private void Apply(int n)
        {
            hits = Mathf.Min(n, 10);
            // At the cap of 10 hits, size and max health are both 1.6x.
            size.Set(1f + 0.06f * hits);
            maxHp.Set(1f + 0.06f * hits);
            configure?.Invoke(data.stats, null); // re-derive mass from the new size
            // Shrinking max health, for example back to factor 1 at fight start, must not leave
            // current health above the new maximum.
            if (data.health > data.maxHealth) data.health = data.maxHealth;
        }
    }

    // Doge: mid-air jumps shove nearby players.
    public class DogeEffect : CardEffect
    {
        private static readonly string[] Lines = { "wow", "much jump", "very air", "such shove", "so doge" };
        protected override void Awake()
        {
            base.Awake();
            data.jump.JumpAction += OnJump;
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            data.jump.JumpAction -= OnJump;
        }
        private void OnJump()
        {
            // Only mid-air jumps count: the player must not be grounded and must have been
            // airborne for at least 0.1 seconds.
            if (!IsMine || !Playing || data.isGrounded || data.sinceGrounded < 0.1f) return;
            // The shove has radius 4.5 and a force of 2500 per stack, with a random line from
            // Lines.
            Net.Shove(player.transform.position, 4.5f, 2500f * holder.Count("Doge"), player.playerID,
                Lines[Random.Range(0, Lines.Length)]);
        }
    }

    // Sigma Grindset: +damage that builds with time since your last block.
    // A block resets the timer.
    public class SigmaEffect : CardEffect
    {
        private float lastBlock;
        protected override void Awake()
        {
            base.Awake();
            data.block.BlockAction += OnBlock;
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            data.block.BlockAction -= OnBlock;
        }
        private void OnBlock(BlockTrigger.BlockTriggerType t) { lastBlock = Time.time; }

        public float DamageMult
        {
            get
            {
                // Time is measured from the later of the last block and fight start, so a block in
                // an earlier round does not count.
                float since = Time.time - Mathf.Max(lastBlock, Fight.StartTime);
                // The bonus grows 3% per second and is capped at 45% after 15 seconds, then
                // multiplied by stacks: 10 seconds with 2 stacks gives 1 + 0.30 * 2 = 1.6.
                return 1f + Mathf.Min(0.45f, 0.03f * since) * holder.Count("SigmaGrindset");
            }
        }
    }

    // Leeroy Jenkins: three seconds of CHARGE at round start.
    public class LeeroyEffect : CardEffect
    {
        private DynMult move;
        protected override void Awake()
        {
            base.Awake();
            move = new DynMult(player, () => data.stats.movementSpeed, v => data.stats.movementSpeed = v);
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            move.Reset();
        }
        protected override void OnFightStart()
        {
            Popup.Show(player, "LEEROOOY JENKINS", new Color(1f, 0.3f, 0.2f), 2f);
        }
        private void Update()
        {
            // This runs every frame, but DynMult skips factors that match the current one, so the
            // stat is written only when the 3-second charge starts or ends.
            move.Set(Fight.Active && Fight.Elapsed < 3f ? 2f : 1f);
        }
    }

    // Rickroll: blocking a projectile deals its damage back to its owner.
    // Never gonna give you up, never gonna let you down.
    public class RickrollEffect : CardEffect
    {
        protected override void Awake()
        {
            base.Awake();
            data.block.BlockProjectileAction += OnBlocked;
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            data.block.BlockProjectileAction -= OnBlocked;
        }
        private void OnBlocked(GameObject projectile, Vector3 forward, Vector3 hitPos)
        {
            // The log runs before the IsMine check, so every instance logs the block.
            DevTools.Log($"rickroll: player {player.playerID} blocked a projectile (mine={IsMine})");
            if (!IsMine || projectile == null) return;
            ProjectileHit hit = projectile.GetComponent<ProjectileHit>();
            // Nothing is reflected if the projectile has no hit data, has no owner, belongs to
            // this player, or its owner is already dead.
            if (hit == null || hit.ownPlayer == null || hit.ownPlayer == player || hit.ownPlayer.data.dead) return;

            // The reflected amount is the projectile's damage times its deal-damage multiplier
            // times the Rickroll stack count.
            float dmg = hit.damage * hit.dealDamageMultiplierr * holder.Count("Rickroll");
            Damage.Raw(hit.ownPlayer, dmg, player);
            Net.Say(hit.ownPlayer, "never gonna give you up", new Color(1f, 0.5f, 0.8f));
        }
    }

    // Cartoon Physics: one at-will bonk per round.
    public class CartoonBonkEffect : CardEffect
    {
        private bool used;
        protected override void OnFightStart() { used = false; }
        /// <summary>
        /// TryUse returns true the first time it is called after each fight start and false after
        /// that.
        /// </summary>
        public bool TryUse()
        {
            if (used) return false;
            used = true;
            return true;
        }
    }

    // Mitochondria: time since the last shot charges a bonus tagged onto each bullet.
    public class MitochondriaEffect : CardEffect
    {
        private float lastShot;
        /// <summary>
        /// Starting at -1 guarantees the first shot opens a charge event, since frameCount is never
        /// negative.
        /// </summary>
        private int chargeFrame = -1;
        private float chargeThisFrame;
        protected override void Awake()
        {
            base.Awake();
            gun.ShootPojectileAction += OnShoot;
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            gun.ShootPojectileAction -= OnShoot;
        }
        protected override void OnFightStart() { lastShot = Time.time; }
        private void OnShoot(GameObject bullet)
        {
            // one multishot burst = one charge event
            if (chargeFrame != Time.frameCount)
            {
                chargeFrame = Time.frameCount;
                // Charge builds at 0.2 per second since the later of the last shot and fight
                // start, capped at 1 after 5 seconds; for example, a 2.5-second pause gives 0.5.
                chargeThisFrame = Mathf.Min(1f, 0.2f * (Time.time - Mathf.Max(lastShot, Fight.StartTime)));
                lastShot = Time.time;
                if (chargeThisFrame >= 1f) Popup.Show(player, "ATP", new Color(0.4f, 1f, 0.4f), 0.8f);
            }
            // Every bullet fired in the same frame gets the same bonus, so a multishot spends its
            // charge only once.
            BulletTagger.Tag(bullet).bonus = chargeThisFrame;
        }
    }

    // Emergency Meeting: dropping below 25% HP calls a meeting, once per round.
    public class EmergencyMeetingEffect : CardEffect
    {
        private bool used;
        protected override void OnFightStart() { used = false; }
        private void Update()
        {
            if (used || !IsMine || !Playing) return;
            // The health > 0 test keeps a dead player from calling a meeting; with 100 max health
            // the meeting is called at any health below 25.
            if (data.health > 0f && data.health < data.maxHealth * 0.25f)
            {
                used = true;
                Net.Meeting(player);
            }
        }
    }

    // Speedrun: if you're still alive 30s into a fight, you die (any% reset).
    public class SpeedrunEffect : CardEffect
    {
        private bool killed;
        private int lastCountdown;
        protected override void OnFightStart() { killed = false; lastCountdown = 0; }
        private void Update()
        {
            if (!Playing || killed) return;
            // At 26.3 seconds elapsed, left is 3.7 and the countdown shows 4. Each of the numbers
            // 5 to 1 pops up once because lastCountdown filters repeats.
            float left = 30f - Fight.Elapsed;
            int countdown = Mathf.CeilToInt(left);
            // count down the last five seconds
            if (countdown <= 5 && countdown >= 1 && countdown != lastCountdown)
            {
                lastCountdown = countdown;
                Popup.Show(player, countdown.ToString(), new Color(1f, 0.3f, 0.3f), 0.9f);
            }
            if (left <= 0f)
            {
                killed = true;
                // killed is set on every instance to stop the countdown, but only the owner sends
                // the death RPC.
                if (!IsMine) return;
                Net.Say(player, "WR? no. any% reset", new Color(1f, 0.3f, 0.3f));
                // The phoenix variant is used while the player still has respawns left.
                string rpc = data.stats.remainingRespawns > 0 ? "RPCA_Die_Phoenix" : "RPCA_Die";
                data.view.RPC(rpc, RpcTarget.All, Vector2.up);
            }
        }
    }

    // Attaches a BulletTag to a bullet once, remembering its initial reflect count.
    public static class BulletTagger
    {
        public static BulletTag Tag(GameObject bullet)
        {
            BulletTag tag = bullet.GetComponent<BulletTag>();
            // Repeated calls return the existing tag, so several effects tagging the same bullet
            // share one BulletTag.
            if (tag != null) return tag;
            tag = bullet.AddComponent<BulletTag>();
            tag.reflect = bullet.GetComponentInChildren<RayHitReflect>();
            // The reflect count is recorded when the bullet is first tagged, or as 0 if it has no
            // RayHitReflect.
            tag.initialReflects = tag.reflect != null ? tag.reflect.reflects : 0;
            return tag;
        }
    }

    public class OhioBossEffect : CardEffect
    {
        protected override void Awake()
        {
            base.Awake();
            gun.ShootPojectileAction += OnShoot;
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            gun.ShootPojectileAction -= OnShoot;
        }
        private void OnShoot(GameObject bullet)
        {
            // Tagging here only makes sure the bullet carries a BulletTag with its starting
            // reflect count.
            BulletTagger.Tag(bullet);
        }
    }

    // Only in Ohio: on round start, two random stats get x2 / x0.5, removed when the fight ends.
    public class OnlyInOhioEffect : CardEffect
    {
        /// <summary>
        /// These are the trackers applied this fight, kept so Clear can reset them.
        /// </summary>
        private readonly List<DynMult> active = new List<DynMult>();
        private struct Knob { public string name; public System.Func<CardEffect, DynMult> make; public bool inverse; }

        /// <summary>
        /// A new list is built on each call, and its lambdas read this effect's gun, gunAmmo and
        /// data.
        /// </summary>
        private List<Knob> Knobs() => new List<Knob>
        {
            new Knob { name = "DAMAGE", make = e => new DynMult(player, () => gun.damage, v => gun.damage = v) },
            new Knob { name = "MOVE SPEED", make = e => new DynMult(player, () => data.stats.movementSpeed, v => data.stats.movementSpeed = v) },
            new Knob { name = "JUMP", make = e => new DynMult(player, () => data.stats.jump, v => data.stats.jump = v) },
            new Knob { name = "BULLET SPEED", make = e => new DynMult(player, () => gun.projectileSpeed, v => gun.projectileSpeed = v) },
            new Knob { name = "ATTACK SPEED", inverse = true, make = e => new DynMult(player, () => gun.attackSpeed, v => gun.attackSpeed = v) },
            new Knob { name = "RELOAD SPEED", inverse = true, make = e => new DynMult(player, () => gunAmmo.reloadTimeMultiplier, v => gunAmmo.reloadTimeMultiplier = v) },
        };

        protected override void OnFightStart()
        {
            // Clearing first undoes any factors still applied before new ones are chosen.
            Clear();
            List<Knob> knobs = Knobs();
            // pick 2 distinct knobs, one goes up, the other down — "two random stats"
            System.Random r = Fight.Rng(player, 18);
            int a = r.Next(knobs.Count);
            // Drawing b from one fewer slot and moving it past a keeps the two picks distinct:
            // with a = 2, a draw of 2 becomes 3, while a draw of 1 stays 1.
            int b = r.Next(knobs.Count - 1);
            if (b >= a) b++;
            Apply(knobs[a], good: true);
            Apply(knobs[b], good: false);
            Popup.Show(player, $"Only in Ohio: {knobs[a].name} x2, {knobs[b].name} x0.5",
                new Color(0.9f, 0.5f, 1f), 2.5f);
        }
        private void Apply(Knob k, bool good)
        {
            // Each Apply makes a fresh tracker registered to the player, starting from factor 1.
            DynMult m = k.make(this);
            float factor = good ? 2f : 0.5f;
            // Attack/reload speed inverse relation to the number itself.
            if (k.inverse) factor = 1f / factor;
            // For an inverse stat that goes up, the factor is 0.5, so the attackSpeed or reload
            // multiplier value is halved.
            m.Set(factor);
            active.Add(m);
        }
        private void Clear()
        {
            foreach (DynMult m in active) m.Reset();
            active.Clear();
        }
        protected override void OnFightEnd() { Clear(); }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            Clear();
        }
    }

    // Skyline Chili: every jump costs a little health (heartburn).
    public class SkylineChiliEffect : CardEffect
    {
        protected override void Awake()
        {
            base.Awake();
            data.jump.JumpAction += OnJump;
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            data.jump.JumpAction -= OnJump;
        }
        private void OnJump()
        {
            if (!IsMine || !Playing) return;
            // Each jump costs 1% of max health per stack.
            Damage.Raw(player, data.maxHealth * 0.01f * holder.Count("SkylineChili"));
            if (Random.value < 0.15f) Net.Say(player, "heartburn", new Color(1f, 0.5f, 0.2f));
        }
    }

    // Cedar Point: a jump that hangs at its peak and then rockets down; the landing slam
    // shoves nearby players.
    public class CedarPointEffect : CardEffect
    {
        /// <summary>
        /// The phases move from Rising to Hanging to Slamming and back to Idle; only the owner
        /// advances them.
        /// </summary>
        private enum Phase { Idle, Rising, Hanging, Slamming }
        private Phase phase;
        private float hangUntil;

        protected override void Awake()
        {
            base.Awake();
            data.jump.JumpAction += OnJump;
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            data.jump.JumpAction -= OnJump;
        }
        protected override void OnFightStart() { phase = Phase.Idle; }
        /// <summary>
        /// A jump starts the sequence only from Idle, so jumps during a hang or slam are ignored.
        /// </summary>
        private void OnJump() { if (IsMine && Playing && phase == Phase.Idle) phase = Phase.Rising; }
        private void FixedUpdate()
        {
            // On non-owners, or outside play, the state is forced to Idle so a stale phase never
            // resumes.
            if (!IsMine || !Playing) { phase = Phase.Idle; return; }
            Vector2 v = Velocity.Get(player);
            switch (phase)
            {
                case Phase.Rising:
                    // Landing before the peak cancels the sequence.
                    if (data.isGrounded && data.sinceGrounded <= 0f) { phase = Phase.Idle; break; }
                    // The peak is detected as soon as vertical velocity stops being positive, and
                    // the hang then lasts 0.4 seconds.
                    if (v.y <= 0f)
                    {
                        phase = Phase.Hanging;
                        hangUntil = Time.time + 0.4f;
                    }
                    break;
                case Phase.Hanging:
                    // hang: halve horizontal drift, no vertical motion
                    Velocity.Set(player, new Vector2(v.x * 0.5f, 0f));
                    if (Time.time >= hangUntil)
                    {
                        phase = Phase.Slamming;
                        // The slam replaces the velocity with 60 straight down.
                        Velocity.Set(player, new Vector2(0f, -60f));
                    }
                    break;
                case Phase.Slamming:
                    // Landing from the slam shoves players within radius 6 with a force of 3000.
                    if (data.isGrounded)
                    {
                        phase = Phase.Idle;
                        Net.Shove(player.transform.position, 6f, 3000f, player.playerID, "CEDAR POINT!");
                    }
                    break;
            }
        }
        /// <summary>
        /// FixedUpdate zeroes vertical velocity only on physics steps, so this runs again each
        /// frame after Update.
        /// </summary>
        private void LateUpdate()
        {
            // keep vertical velocity at zero for the whole hang
            if (phase == Phase.Hanging && IsMine)
            {
                Vector2 v = Velocity.Get(player);
                Velocity.Set(player, new Vector2(v.x, 0f));
            }
        }
    }

    // Cleveland Browns: shows a hopeful line scaled by the rounds already lost this match.
    public class ClevelandEffect : CardEffect
    {
        private static readonly string[] Lines = { "next year bro", "we're so back", "trust the process", "it's our year (it's not)" };
        protected override void OnFightStart()
        {
            // When the player has no entry, lost stays 0 and no popup is shown.
            Fight.RoundsLost.TryGetValue(player.playerID, out int lost);
            // The line cycles through the 4 entries by rounds lost: 5 losses pick index 1 and show
            // +60%.
            if (lost > 0) Popup.Show(player, $"Brady: \"{Lines[lost % Lines.Length]}\" (+{12 * lost}%)",
                new Color(1f, 0.55f, 0.2f), 2.2f);
        }
    }
}
