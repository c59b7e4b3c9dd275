/*
 * Keeps one shared DQRInfoModel in a static field; its CategoryData starts null.
 */
using QrDisplayTray.Model;

namespace QrDisplayTray
{
    public class ConfigInfo
    {
        public static DQRInfoModel goDqrInfo = new DQRInfoModel();
    }
}
