/*
 * Terminal section of the callback: an integer terminal id and a phone string.
 */
namespace QrDisplayTray.Model
{
    public class CashFreeSoftPosCallbackTerminalDetailsModel
    {
        public int cf_terminal_id { get; set; }
        public string terminal_phone { get; set; }
    }
}
