/*
 * One catalog structure entry with structure and catalog ids and names, an integer Position, and a
 * list of CatalogInfoDataModel items in ImageData.
 */
using System.Collections.Generic;

namespace QrDisplayTray.Model
{
    public class CatalogStructureModel
    {
        public long StructureId { set; get; }
        public long CatalogId { set; get; }
        public string CatalogStructureName { set; get; }
        public string CatalogName { set; get; }
        public int Position { set; get; }
        public List<CatalogInfoDataModel> ImageData { set; get; }
    }
}
