/*
 * Gives effect components one setup path: Awake caches the player, its data, holder, gun and ammo
 * from the same object, and subscribes to the static fight events that OnDestroy unsubscribes.
 */
using BrainrotCards.Core;
using UnityEngine;

namespace BrainrotCards.Effects
{
    // Shared scaffolding: caches common references and hooks the fight lifecycle so
    // most effects only have to override what they need.
    public abstract class CardEffect : MonoBehaviour
    {
        protected Player player;
        protected CharacterData data;
        protected Holder holder;
        protected Gun gun;
        protected GunAmmo gunAmmo;

        /// <summary>
        /// Subclasses that override Awake or OnDestroy must call the base. Otherwise the cached
        /// fields stay null, or the static events keep calling a destroyed component.
        /// </summary>
        protected virtual void Awake()
        {
            player = GetComponent<Player>();
            data = GetComponent<CharacterData>();
            holder = Holder.Of(player);
            gun = data.weaponHandler.gun;
            gunAmmo = gun.GetComponentInChildren<GunAmmo>();
            Fight.Started += OnFightStart;
            Fight.Ended += OnFightEnd;
        }

        protected virtual void OnDestroy()
        {
            Fight.Started -= OnFightStart;
            Fight.Ended -= OnFightEnd;
        }

        protected virtual void OnFightStart() { }
        protected virtual void OnFightEnd() { }

        protected bool IsMine => holder.IsMine;
        protected bool Playing => Fight.Active && data.isPlaying && !data.dead;
    }
}
