namespace QrDisplayTray.Model
{
    /// <summary>
    /// Same fields as a catalog entry but without Position, so list order is the only ordering.
    /// </summary>
    public class DQRInfoDataModel
    {
        public long Id { get; set; }        //CatalogId
        public string Name { get; set; }     //CatalogName
        public string FileName { get; set; } //카탈로그 image 명
        public string FilePath { get; set; } //카탈로그 image path => url

    }
}
