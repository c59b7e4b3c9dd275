/*
 * Order section of the callback; order_amount is a float, so decimal amounts are held only
 * approximately.
 */
namespace QrDisplayTray.Model
{
    public class CashFreeSoftPosCallbackOrderModel
    {
        public string order_id { get; set; }
        public float order_amount { get; set; }
        public string order_currency { get; set; }
        public object order_tags { get; set; }
    }
}
