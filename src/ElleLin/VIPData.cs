using FullSerializer;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// The player's VIP points; the VIP level follows from them.
    /// </summary>
    [fsObject("VIPData_v1")]
    public class VIPData
    {
        [SerializeField]
        public int Points { get; set; }
    }
}
