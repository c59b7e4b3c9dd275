/*
 * Describes one audio file to send: download path, names and size.
 */
namespace QrDisplayTray.Model
{
    public class SendAudioModel
    {
        /// <summary>
        /// Strings start empty, not null; FileSize defaults to zero.
        /// </summary>
        public SendAudioModel() { DownloadPath = ""; Name = ""; SystemFileName = ""; OrgFileName = ""; }
        public string DownloadPath { get; set; }
        public string Name { get; set; }
        public string SystemFileName { get; set; }
        public string OrgFileName { get; set; }
        public long FileSize { get; set; }
    }
}
