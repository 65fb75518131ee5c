/*
 * Holds the money, glory and seconds gathered for one offline period. FullSerializer can serialize
 * it under a versioned name, and Unity can serialize it through the backing fields.
 */
using UnityEngine;

namespace ElleLin
{
    [FullSerializer.fsObject("OfflineTimeData_v1")]
    public class OfflineTimeData
    {
        public static readonly string SerializationKey = "OfflineTimeDatas";

        public OfflineTimeData(double money, double glory, double seconds)
        {
            Money = money;
            Glory = glory;
            Seconds = seconds;
        }

        [field: SerializeField]
        public double Seconds { get; set; }
        [field: SerializeField]
        public double Money { get; set; }
        [field: SerializeField]
        public double Glory { get; set; }

        public void Clear() {
            Money = 0;
            Glory = 0;
            Seconds = 0;
        }

        /// <summary>
        /// Seconds are not checked, so data with elapsed time but no money or glory counts as
        /// empty.
        /// </summary>
        public bool IsEmpty => Money == 0 && Glory == 0;

        public override string ToString()
        {
            return $"[Money : {Money}][Glory : {Glory}][Seconds : {Seconds}]";
        }
    }
}
