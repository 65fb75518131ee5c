/*
 * Request body pairing a user id with a data string, both set in the constructor.
 */
using UnityEngine;

namespace Teldator.Backend.Request
{
    public class SaveRequest : Request
    {
        [SerializeField] private string userId;
        [SerializeField] private string data;

        public SaveRequest(string userId, string data) : base()
        {
            this.userId = userId;
            this.data = data;
        }
    }
}
