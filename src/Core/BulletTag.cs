/*
 * Marks a bullet with its starting reflect allowance and bonus damage, so the bounces it has taken
 * can be derived later.
 */
using UnityEngine;

namespace BrainrotCards.Core
{
    /// Stamped on bullets.
    ///   initialReflects - number of wall reflects this bullet was allowed when it left
    ///                     the barrel.
    ///   bonus           - extra damage on hit as a fraction, 1 doubling it.
    public class BulletTag : MonoBehaviour
    {
        public int initialReflects;
        public float bonus;
        public RayHitReflect reflect;

        /// <summary>
        /// E.g. 3 allowed and 1 remaining gives 2; never negative, and 0 when no reflect is linked.
        /// </summary>
        public int Bounces => reflect == null ? 0 : Mathf.Max(0, initialReflects - reflect.reflects);
    }
}
