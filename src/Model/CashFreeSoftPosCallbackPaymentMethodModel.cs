/*
 * Payment method wrapper whose only member is the UPI details.
 */
namespace QrDisplayTray.Model
{
    public class CashFreeSoftPosCallbackPaymentMethodModel
    {
        public CashFreeSoftPosCallbackUpiModel upi { get; set; }
    }
}
