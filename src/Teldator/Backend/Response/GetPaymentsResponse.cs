/*
 * Reply carrying an array of payment items, exposed read-only as PaymentItems.
 */
using UnityEngine;
using Alvario.Modules.Payment;

namespace Teldator.Backend.Response
{
    public class GetPaymentsResponse : Response
    {
        [SerializeField] private PaymentItem[] paymentItems;

        public PaymentItem [] PaymentItems => paymentItems;
    }
}
