/*
 * Holds a callback's payload object, its event time as a DateTime and a type string.
 */
using System;

namespace QrDisplayTray.Model
{
    public class CashFreeSoftPosCallbackModel
    {
        public CashFreeSoftPosCallbackDataModel data { get; set; }
        public DateTime event_time { get; set; }
        public string type { get; set; }
    }
}
