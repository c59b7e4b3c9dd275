/*
 * Data holders for a payment callback message. The outer model carries order, store, merchant,
 * terminal and transaction fields, plus a nested status model holding status, description and
 * reason code strings.
 */
namespace QrDisplayTray.Model
{
    /// <summary>
    /// Each property reads and writes its own private backing field with no checks, so any value,
    /// null included, is stored as given.
    /// </summary>
    public class AmazonCallbackMessageModel
    {
        private string _storeId;
        private string _sellerOrderId;
        private float _orderTotalAmount;
        private AmazonCallbackMessageStatusModel _status;
        /// <summary>
        /// Stored as a long rather than a DateTime, so no date conversion happens in this class.
        /// </summary>
        private long _transactionDate;
        public string storeId { get { return _storeId; } set { _storeId = value; } }
        public string sellerOrderId { get { return _sellerOrderId; } set { _sellerOrderId = value; } }
        public float orderTotalAmount { get { return _orderTotalAmount; } set { _orderTotalAmount = value; } }

        public AmazonCallbackMessageStatusModel status { get { return _status; } set { _status = value; } }
        public long transactionDate { get { return _transactionDate; } set { _transactionDate = value; } }

        private string _merchantId;
        public string merchantId { get { return _merchantId; } set { _merchantId = value; } }

        private string _merchantStoreId;
        public string merchantStoreId { get { return _merchantStoreId; } set { _merchantStoreId = value; } }

        /// <summary>
        /// Typed as object rather than string, so it holds whatever value is assigned, whether
        /// text, a number or null.
        /// </summary>
        private object _terminalId;
        public object terminalId { get { return _terminalId; } set { _terminalId = value; } }

        private string _paymentInstrument;
        public string paymentInstrument { get { return _paymentInstrument; } set { _paymentInstrument = value; } }

        private string _transactionUtr;
        public string transactionUtr { get { return _transactionUtr; } set { _transactionUtr = value; } }

    }

    /// <summary>
    /// Status details nested under AmazonCallbackMessageModel.status; its properties pass values
    /// straight through, like the outer class.
    /// </summary>
    public class AmazonCallbackMessageStatusModel
    {
        private string _status;
        private string _description;
        private string _reasonCode;

        public string status { get { return _status; } set { _status = value; } }
        public string description { get { return _description; } set { _description = value; } }
        public string reasonCode { get { return _reasonCode; } set { _reasonCode = value; } }
    }
}
