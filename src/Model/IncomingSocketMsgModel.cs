/*
 * Plain carrier for five text fields of an incoming message.
 */
using System;

namespace QrDisplayTray.Model
{
    public class IncomingSocketMsgModel
    {
        /// <summary>
        /// Every field starts empty, not null.
        /// </summary>
        public IncomingSocketMsgModel() { Action = ""; MerchantName = ""; Key = ""; PosName = ""; Msg = ""; }
        public string Action { get; set; }

        public string MerchantName { get; set; }
        public string Key { get; set; }
        public string PosName { get; set; }
        public string Msg { get; set; }
    }
}
