/*
 * Request body carrying the user id for fetching payments, set in the constructor.
 */
using UnityEngine;

namespace Teldator.Backend.Request
{
    public class GetPaymentsRequest : Request
    {
        [SerializeField] private string userId;

        public GetPaymentsRequest(string userId) : base()
        {
            this.userId = userId;
        }
    }
}
