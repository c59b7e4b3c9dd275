/*
 * Wraps a list of catalog structure entries; the list is null until assigned.
 */
using System.Collections.Generic;

namespace QrDisplayTray.Model
{
    public class CatalogInfoModel
    {
        public List<CatalogStructureModel> StructureData { set; get; }
    }
}
