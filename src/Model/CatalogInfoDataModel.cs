namespace QrDisplayTray.Model
{
    /// <summary>
    /// One catalog entry; FilePath holds a URL despite its name, and Position gives the display
    /// order.
    /// </summary>
    public class CatalogInfoDataModel
    {
        
		public long Id { get; set; }        //CatalogId
        public string Name { get; set; }     //CatalogName
        public int Position { get; set; }   //카탈로그 순서
        public string FileName { get; set; } //카탈로그 image 명
        public string FilePath { get; set; } //카탈로그 image path => url
    }
}
