/*
 * Per-player status effects, added on demand by Of. Apply stamps an end time or adds a stack for
 * each kind. Update turns squash and speed stacks into a movement multiplier through DynMult and
 * refreshes the red tint. LateUpdate flattens the sprite while squashed, and the Fight.Started
 * subscription clears everything when a fight begins.
 */
using UnboundLib;
using UnityEngine;

namespace BrainrotCards.Core
{
    /// Per-player status effects driven by cards.
    /// Durations run on Time.time; everything resets on Fight.Started.
    public class Status : MonoBehaviour
    {
        private Player player;
        private CharacterData data;

        public float squashUntil;     // movement 60% + squashed scale (BONK)
        public float jumpLockUntil;   // no jumping (death roll)
        public float invertedUntil;   // ligma - horizontal input inverted
        public float sunMarkUntil;    // red tint
        public int emotionalStacks;   // -6%/stack, caps at -36%
        private int speedStacks;      // +10% movement per stack until it expires
        private float speedUntil;

        private DynMult moveMult;
        private bool squashedVisual;
        private SpriteRenderer[] renderers;
        private bool tinted;

        public static Status Of(Player p)
        {
            return p == null ? null : p.gameObject.GetOrAddComponent<Status>();
        }

        private void Awake()
        {
            player = GetComponent<Player>();
            data = GetComponent<CharacterData>();
            // DynMult gets access to movementSpeed through these lambdas, and Update feeds it the
            // combined multiplier every frame.
            moveMult = new DynMult(player, () => data.stats.movementSpeed, v => data.stats.movementSpeed = v);
            Fight.Started += ResetAll;
        }

        private void OnDestroy()
        {
            // Unsubscribing stops the static event from holding on to a destroyed component.
            Fight.Started -= ResetAll;
            moveMult.Reset();
        }

        private void ResetAll()
        {
            squashUntil = jumpLockUntil = invertedUntil = sunMarkUntil = speedUntil = 0f;
            emotionalStacks = 0;
            // squashedVisual and the tint are left alone here; LateUpdate and Update restore them
            // from the zeroed timers.
            speedStacks = 0;
        }

        public bool Squashed => Time.time < squashUntil;
        public bool JumpLocked => Time.time < jumpLockUntil;
        public bool Inverted => Time.time < invertedUntil;
        public bool SunMarked => Time.time < sunMarkUntil;

        /// <summary>
        /// 6% less per stack with a cap, so 3 stacks give 0.82 and 6 or more give 0.64.
        /// </summary>
        public float OutgoingDamageMult => 1f - Mathf.Min(0.36f, 0.06f * emotionalStacks);

        public void Apply(StatusKind kind, float duration)
        {
            // Each timed kind overwrites its end time, so a shorter reapplication can cut a longer
            // effect short.
            float until = Time.time + duration;
            switch (kind)
            {
                case StatusKind.Squash:
                    squashUntil = until;
                    Popup.Show(player, "BONK", new Color(1f, 0.85f, 0.2f));
                    break;
                case StatusKind.JumpLock:
                    jumpLockUntil = until;
                    Popup.Show(player, "DEATH ROLL", new Color(0.3f, 0.7f, 0.3f));
                    break;
                case StatusKind.Inverted:
                    invertedUntil = until;
                    Popup.Show(player, "ligma?", new Color(0.8f, 0.4f, 1f));
                    break;
                case StatusKind.SunMark:
                    sunMarkUntil = until;
                    break;
                case StatusKind.Emotional:
                    emotionalStacks++;
                    // Each hit adds a stack and shows a random line.
                    Popup.Show(player, EmotionalLines[Random.Range(0, EmotionalLines.Length)], new Color(0.6f, 0.8f, 1f));
                    break;
                case StatusKind.SpeedUp:
                    speedStacks++;
                    // A new stack also refreshes the shared expiry, so all stacks lapse together.
                    speedUntil = until;
                    break;
            }
        }

        private void Update()
        {
            if (speedStacks > 0 && Time.time >= speedUntil)
                speedStacks = 0;

            float mult = 1f;
            if (Squashed)
                mult *= 0.6f;
            // E.g. squashed with 2 speed stacks: 0.6 × 1.2 = 0.72 times movement.
            mult *= 1f + 0.1f * speedStacks;       // +10% per stack
            moveMult.Set(mult);

            UpdateTint();
        }

        // squashing here, in LateUpdate, keeps the flat look on top of any scale
        // changes made earlier in the frame
        private void LateUpdate()
        {
            if (Squashed)
            {
                Vector3 s = transform.localScale;
                // Height is set to half the magnitude of the width, so a mirrored player with
                // negative x is flattened too; restoring sets the height equal to that magnitude.
                transform.localScale = new Vector3(s.x, Mathf.Abs(s.x) * 0.5f, s.z);
                squashedVisual = true;
            }
            else if (squashedVisual)
            {
                Vector3 s = transform.localScale;
                transform.localScale = new Vector3(s.x, Mathf.Abs(s.x), s.z);
                squashedVisual = false;
            }
        }

        private void UpdateTint()
        {
            bool marked = SunMarked;
            // Renderer colours are written only when the mark changes, not every frame.
            if (marked == tinted)
                return;
            if (renderers == null)
                renderers = GetComponentsInChildren<SpriteRenderer>(true);
            foreach (SpriteRenderer r in renderers)
                if (r != null)
                    r.color = marked ? new Color(1f, 0.45f, 0.35f, r.color.a) : new Color(1f, 1f, 1f, r.color.a);
            tinted = marked;
        }

        private static readonly string[] EmotionalLines =
        {
            "EMOTIONAL DAMAGE", "skill issue", "ratio", "L + bozo", "touch grass", "cope", "who asked",
        };
    }

    /// <summary>Sent as an int by Net.ApplyStatus; Status.Apply switches on it.</summary>
    public enum StatusKind { Squash, JumpLock, Inverted, SunMark, Emotional, SpeedUp }
}
