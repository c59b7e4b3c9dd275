/*
 * Gateway section of the callback, with the gateway name, order, payment and reference ids and
 * settlement as strings; the status code and reference name are untyped objects.
 */
namespace QrDisplayTray.Model
{
    public class CashFreeSoftPosCallbackPaymentGatewayDetailsModel
    {
        public string gateway_name { get; set; }
        public string gateway_order_id { get; set; }
        public string gateway_payment_id { get; set; }
        public object gateway_status_code { get; set; }
        public string gateway_order_reference_id { get; set; }
        public string gateway_settlement { get; set; }
        public object gateway_reference_name { get; set; }
    }
}
