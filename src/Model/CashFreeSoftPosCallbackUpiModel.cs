/*
 * UPI details under payment_method; channel is untyped, upi_id a string.
 */
namespace QrDisplayTray.Model
{
    public class CashFreeSoftPosCallbackUpiModel
    {
        public object channel { get; set; }
        public string upi_id { get; set; }
    }
}
