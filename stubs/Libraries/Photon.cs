// Plain stand-in for Photon (Photon.Pun), not that networking library: every peer is this process,
// so an RPC runs here once, on the view's own GameObject.
using System.Reflection;
using UnityEngine;

namespace Photon.Pun
{
    public enum RpcTarget { All }

    public static class PhotonNetwork
    {
        public static bool OfflineMode;
    }

    public class PhotonView : MonoBehaviour
    {
        public int ViewID;
        public bool IsMine;

        /// <summary>Calls the method of that name on the first component of this GameObject that has it.</summary>
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            foreach (Component c in gameObject.components)
            {
                MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m != null) { m.Invoke(c, parameters); return; }
            }
        }
    }
}
