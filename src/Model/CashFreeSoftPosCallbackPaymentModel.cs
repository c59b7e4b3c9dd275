/*
 * Payment section of the callback with status, amount, currency, message, time and bank reference;
 * payment_method nests down to the UPI details, payment_amount is a float and auth_id an untyped
 * object.
 */
using System;

namespace QrDisplayTray.Model
{
    public class CashFreeSoftPosCallbackPaymentModel
    {
        public string cf_payment_id { get; set; }
        public string payment_status { get; set; }
        public float payment_amount { get; set; }
        public string payment_currency { get; set; }
        public string payment_message { get; set; }
        public DateTime payment_time { get; set; }
        public string bank_reference { get; set; }
        public object auth_id { get; set; }
        public CashFreeSoftPosCallbackPaymentMethodModel payment_method { get; set; }
        public string payment_group { get; set; }
    }
}
