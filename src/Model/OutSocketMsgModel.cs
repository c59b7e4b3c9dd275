/*
 * Bundles an outgoing reply with optional image, audio, category and catalog payloads.
 */
using System;
using System.Collections.Generic;

namespace QrDisplayTray.Model
{
    /// <summary>
    /// No constructor sets defaults: unset strings, lists and payloads stay null.
    /// </summary>
    public class OutSocketMsgModel
    {
        public string Action { get; set; }
        public bool IsResponse { get; set; }
        public string Msg { get; set; }
        public List<SendImageModel> Images { get; set; }
        public List<SendAudioModel> Audios { get; set; }
        public DQRInfoModel DqrInfo { get; set; }
        public CatalogInfoModel CatalogInfo { get; set; }
    }
}
