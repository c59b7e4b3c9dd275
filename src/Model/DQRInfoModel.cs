/*
 * Wraps the category list that OutSocketMsgModel carries and ConfigInfo holds statically.
 */
using System.Collections.Generic;

namespace QrDisplayTray.Model
{
    public class DQRInfoModel
    {
        public List<DQRCategoryModel> CategoryData { get; set; }   //Category
    }
}
