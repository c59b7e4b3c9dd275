/*
 * Root of the payment callback payload, grouping the order, payment, customer, gateway and
 * terminal sections, each its own model class; payment_offers has no model and stays an untyped
 * object.
 */
namespace QrDisplayTray.Model
{
    public class CashFreeSoftPosCallbackDataModel
    {
        public CashFreeSoftPosCallbackOrderModel order { get; set; }
        public CashFreeSoftPosCallbackPaymentModel payment { get; set; }
        public CashFreeSoftPosCallbackCustomerDetailsModel customer_details { get; set; }
        public CashFreeSoftPosCallbackPaymentGatewayDetailsModel payment_gateway_details { get; set; }
        public object payment_offers { get; set; }
        public CashFreeSoftPosCallbackTerminalDetailsModel terminal_details { get; set; }
    }
}
