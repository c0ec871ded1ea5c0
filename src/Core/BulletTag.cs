using UnityEngine;

namespace BrainrotCards.Core
{
    /// Stamped on bullets.
    ///   initialReflects - number of wall reflects this bullet was allowed when it left
    ///                     the barrel.
    ///   bonus           - flat damage added on hit.
    public class BulletTag : MonoBehaviour
    {
        public int initialReflects;
        public float bonus;
        public RayHitReflect reflect;

        public int Bounces => reflect == null ? 0 : Mathf.Max(0, initialReflects - reflect.reflects);
    }
}
