/*
 * Customer fields of a payment callback; only customer_name is typed object, the rest strings.
 */
namespace QrDisplayTray.Model
{
    public class CashFreeSoftPosCallbackCustomerDetailsModel
    {
        public object customer_name { get; set; }
        public string customer_id { get; set; }
        public string customer_email { get; set; }
        public string customer_phone { get; set; }
    }
}
